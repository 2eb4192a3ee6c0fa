/*
 * Declares the repository contract for price-simulation compositions, adding a list of Composicao
 * rows for one search oid.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.SimulacaoPreco;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco
{
    [ObjectMap("ComposicaoRepository")]
    public interface IComposicaoRepository : IRepositoryBase<Composicao>
    {
        IList<Composicao> ObterPeloOidPesquisa(int oidPesquisa);
    }
}
