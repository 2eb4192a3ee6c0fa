/*
 * Declares the repository contract for ChaveUnica records. Keys are generated or created from a
 * ChaveUnicaPrefixo plus an identifier, read back by description, or tested by key string.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Comum;
using NHibernate;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum
{
    [ObjectMap("ChaveUnicaRepository")]
    public interface IChaveUnicaRepository : IRepositoryBase<ChaveUnica>
    {
        int GerarChaveUnica(ChaveUnicaPrefixo prefixoChave, int identificador);

        int Obter(string descricao);

        bool ChaveRegistrada(string chave);

        /// <summary>
        /// Returns only success, while GerarChaveUnica returns the key as an int.
        /// </summary>
        bool CriarChaveUnica(ChaveUnicaPrefixo prefixoChave, int identificador);
    }
}
