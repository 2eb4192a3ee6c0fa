/*
 * Declares the stock-list update use case. It is given both
 * IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento and
 * IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento. The latter is also a parameter of
 * the former's Executar, so the caller can pass one instance that serves both, along with the same
 * session.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase
{
    [ObjectMap("AtualizarListaEstoqueProduto")]
    public interface IAtualizarListaEstoqueProduto
    {
        ResultadoOperacao<AtualizarListaEstoqueProdutoOutput> Executar(AtualizarListaEstoqueProdutoInput input, IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, ISession session);
    }
}
