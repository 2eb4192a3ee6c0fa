/*
 * Declares the batch add-items use case. Its Executar receives IAdicionarItem together with every
 * collaborator that IAdicionarItem.Executar takes, plus the session. An implementation can
 * therefore invoke the single-item case with objects drawn from its own arguments. The totals
 * updater comes from the AdicionarTotaisOrcamentoUseCase namespace even though the interface is
 * named IAtualizarTotaisOrcamento.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase;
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

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensUseCase
{
    [ObjectMap("AdicionarItens")]
    public interface IAdicionarItens
    {
        /// <summary>
        /// The order differs from IAdicionarItem: atualizarTotaisOrcamento comes right after
        /// adicionarItem here but near the end there, and session sits mid-list in both. Every
        /// parameter has a distinct type, so a positional mix-up fails to compile; forwarding by
        /// name keeps it readable.
        /// </summary>
        ResultadoOperacao<AdicionarItensOutput> Executar(AdicionarItensInput input, IAdicionarItem adicionarItem, IAtualizarTotaisOrcamento atualizarTotaisOrcamento, IObterListaItensAtualizada obterListaItensAtualizada, IAtualizarListaItens atualizarListaItens, IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente, IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session, IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto, IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento, IIncrementarQuantidadeMenorFracao incrementarQuantidadeMenorFracao, IDefinirQuantidade definirQuantidade, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes);
    }
}
