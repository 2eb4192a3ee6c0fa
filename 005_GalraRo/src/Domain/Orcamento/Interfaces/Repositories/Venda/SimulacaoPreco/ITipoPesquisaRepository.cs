/*
 * Repository contract for TipoPesquisa entities, mapped to TipoPesquisaRepository, adding nothing
 * to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.SimulacaoPreco;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco
{
    [ObjectMap("TipoPesquisaRepository")]
    public interface ITipoPesquisaRepository : IRepositoryBase<TipoPesquisa>
    {
    }
}
