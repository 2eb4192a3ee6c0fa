/*
 * Defines CEP access, adding a paged search that finds postal codes from the address data in a
 * PesquisaCepContract.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("CepRepository")]
    public interface ICepRepository : IRepositoryBase<Cep>
    {
        PageMessage<Cep> ObterCepPorEndereco(PesquisaCepContract pesquisaCEP);
    }
}
