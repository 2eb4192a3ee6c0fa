/*
 * Declares the add-item use case. Its Executar takes twelve collaborators plus the session,
 * covering item-list refresh, delivery alerts, stock lists, quantity changes and totals. Every
 * dependency arrives as an argument, so each caller must assemble the whole set. Several of these
 * contracts in turn require subsets of the same objects: for example, IObterListaItensAtualizada
 * takes IAtualizarListaItens and IAtualizarListaEstoqueProduto, and
 * IIncrementarQuantidadeMenorFracao takes IDefinirQuantidade.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase
{
    [ObjectMap("AdicionarItem")]
    public interface IAdicionarItem
    {
        /// <summary>
        /// The list covers every collaborator that IIncrementarQuantidadeMenorFracao,
        /// IDefinirQuantidade, IObterListaItensAtualizada and IAtualizarTotaisOrcamento take. That
        /// lets it supply each of them from its own arguments, including the same session.
        /// </summary>
        ResultadoOperacao<AdicionarItemOutput> Executar(AdicionarItemInput input, IObterListaItensAtualizada obterListaItensAtualizada, IAtualizarListaItens atualizarListaItens, IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente, IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session, IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto, IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IIncrementarQuantidadeMenorFracao incrementarQuantidadeMenorFracao, IDefinirQuantidade definirQuantidade, IAtualizarTotaisOrcamento atualizarTotaisOrcamento, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes);
    }
}
