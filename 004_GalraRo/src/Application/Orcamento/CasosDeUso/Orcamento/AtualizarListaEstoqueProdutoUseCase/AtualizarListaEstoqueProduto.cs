/*
 * Fills each quote item's ListEstoqueProduto with the stock per authorized branch. It does this by
 * calling the branch-stock use case once per item, passing the quote's branch code and the item.
 * Items are changed in place, and the output holds the same list instance as the input. A null
 * list is returned as null inside a successful result.
 */
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase
{
    public class AtualizarListaEstoqueProduto : IAtualizarListaEstoqueProduto
    {
        public ResultadoOperacao<AtualizarListaEstoqueProdutoOutput> Executar(AtualizarListaEstoqueProdutoInput input,
            IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
            IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
            ISession session)
        {

            try
            {
                IList<ItemOrcamento> oListaResultado = input.Itens;

                if (oListaResultado != null)
                {
                    // Each item makes its own nested use-case call, so the cost grows with the
                    // item count.
                    for (int i = 0; i < oListaResultado.Count(); i++)
                    {
                        // The nested result's ProdutoFiliais replaces whatever stock list the item
                        // already had. If an item's call throws, the loop stops, and items before
                        // it keep their new lists.
                        oListaResultado[i].ListEstoqueProduto = obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento.Executar(
                                                                        new ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoInput()
                                                                        {
                                                                            FilialOrcamento = input.CodigoFilial,
                                                                            ItemOrcamento = oListaResultado[i]
                                                                        },
                                                                        obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                                                                        session).ResultadoSeguro().ProdutoFiliais;
                    }
                }

                return ResultadoOperacao<AtualizarListaEstoqueProdutoOutput>.Sucesso(new AtualizarListaEstoqueProdutoOutput()
                {
                    Itens = oListaResultado
                });

            }
            catch (Exception erro)
            {
                // Reaching here can leave the list only partly filled.
                return ResultadoOperacao<AtualizarListaEstoqueProdutoOutput>.ErroDesconhecido(erro);
            }
        }
    }
}
