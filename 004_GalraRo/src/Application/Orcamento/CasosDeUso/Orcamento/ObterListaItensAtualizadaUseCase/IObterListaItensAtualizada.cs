/*
 * Declares the use case that returns a refreshed item list. Its Executar takes the two refresh use
 * cases, IAtualizarListaItens and IAtualizarListaEstoqueProduto, plus every collaborator those two
 * require: the alerts use case, IObterParametro, the pending-delivery listing and both stock
 * lookups. The session is the only argument shared by all of them.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase
{
    [ObjectMap("ObterListaItensAtualizada")]
    public interface IObterListaItensAtualizada
    {
        /// <summary>
        /// IAdicionarItem and IAdicionarItens both carry this full set, so they can supply every
        /// argument here from their own parameters.
        /// </summary>
        ResultadoOperacao<ObterListaItensAtualizadaOutput> Executar(ObterListaItensAtualizadaInput input, IAtualizarListaItens atualizarListaItens, IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente, IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session, IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto, IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento);
    }
}
