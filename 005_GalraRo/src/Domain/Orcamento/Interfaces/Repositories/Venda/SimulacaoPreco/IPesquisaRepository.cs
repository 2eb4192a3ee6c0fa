/*
 * Declares the repository contract for price searches: the latest search by product code or by
 * external code, the latest valid negotiation searches, and deactivating an original search by
 * oid.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.SimulacaoPreco;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco
{
    [ObjectMap("PesquisaRepository")]
    public interface IPesquisaRepository : IRepositoryBase<Pesquisa>
    {
        Pesquisa ObterUltimaPesquisaPrecoProduto(string codigoProduto);
        IList<Pesquisa> obterListaUltimasPesquisaNegociacaoValidas();
        Pesquisa ObterUltimaPesquisaPreco(string codigoExterno);
        void DesativarPesquisaOriginal(int oidPesquisa);
    }
}
