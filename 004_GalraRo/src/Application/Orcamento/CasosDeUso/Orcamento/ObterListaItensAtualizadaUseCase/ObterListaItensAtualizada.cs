/*
 * Rebuilds a budget's item list in two steps and returns the result. AtualizarListaItens first
 * refreshes the items from the budget and system, using the parameter, pending-alert and
 * pending-delivery collaborators it is handed. The stock step then replaces that list with one
 * carrying stock data for the budget's branch, except when the system is Estoque. The stock step
 * consumes the first step's output, so the order cannot be swapped. Every collaborator and the
 * session are passed in per call, and any exception is returned as ErroDesconhecido.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Infrastructure.CC.Core;
using NHibernate;
using System;
using System.Collections.Generic;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase
{
    public class ObterListaItensAtualizada : IObterListaItensAtualizada
    {
        public ResultadoOperacao<ObterListaItensAtualizadaOutput> Executar(
            ObterListaItensAtualizadaInput input
            , IAtualizarListaItens atualizarListaItens
            , IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente
            , IObterParametro obterParametro
            , ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase.IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos
            , ISession session
            , IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto
            , IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
            , IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
        )
        {
            try
            {
                // This step's items become the input of the stock step, so it must run first.
                var itens = atualizarListaItens
                    .Executar(
                    new AtualizarListaItensInput { Orcamento = input.Orcamento, Sistema = input.Sistema }
                    , session
                    , atualizarAlertasEntregaPendente
                    , obterParametro
                    , listarPendentesEntregaPorClienteProdutos
                    ).ResultadoSeguro(true, true).Itens;


                // For the Estoque system the list from the first step is returned without stock
                // data.
                if (input.Sistema != SistemaMU.Estoque)
                {
                    // Uses the budget's branch code and the two branch-stock collaborators to
                    // attach stock figures to each item.
                    itens = atualizarListaEstoqueProduto.Executar(
                    new AtualizarListaEstoqueProdutoInput { Itens = itens, CodigoFilial = input.Orcamento.Filial.Codigo }
                    , obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
                    , obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento
                    , session
                    ).ResultadoSeguro(true, true).Itens;
                }


                return ResultadoOperacao<ObterListaItensAtualizadaOutput>.Sucesso(new ObterListaItensAtualizadaOutput
                {
                    Itens = itens
                });
            }
            catch (Exception ex)
            {
                // Failures from either step, including reading the budget's branch, end up here
                // rather than escaping to the caller.
                return ResultadoOperacao<ObterListaItensAtualizadaOutput>.ErroDesconhecido(ex);
            }
        }
    }

    /// <summary>
    /// Sistema decides whether the stock step runs.
    /// </summary>
    public class ObterListaItensAtualizadaInput
    {
        public GalraRo.Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }

        public SistemaMU Sistema { get; set; }
    }

    public class ObterListaItensAtualizadaOutput
    {
        public IList<ItemOrcamento> Itens { get; set; }
    }
}
