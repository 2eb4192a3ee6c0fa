/*
 * Defines city access within a state: lists by state code, with or without a name filter, and a
 * single lookup by state code and name.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("CidadeRepository")]
    public interface ICidadeRepository : IRepositoryBase<Cidade>
    {
        IList<Cidade> ListarCidadesPorEstado(int codigoEstado);
        IList<Cidade> ListarCidadesPorEstado(int codigoEstado, string nomeCidade);
        /// <summary>
        /// Takes the same argument as the one-argument ListarCidadesPorEstado overload; only the
        /// member name sets them apart.
        /// </summary>
        IList<Cidade> ListarCidadesPorEstadoSemCache(int codigoEstado);
        Cidade ObterCidade(int codigoEstado, string nomeCidade);
    }
}
