/*
 * Adds a list of products to a budget entity and recomputes its totals. AdicionarItens.Executar
 * goes through the products once. Priced products with no source system, and tinted products, go
 * through the single-item use case one at a time. Products flagged to increment bump an existing
 * line. All other products are packed into one delimited string and sent in a single
 * AdicionarVarios call on the budget's dynamic instance. After that the item list and totals are
 * refreshed and pending-delivery notices may be added, and any collected message turns the whole
 * call into a failed ResultadoOperacao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;

using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Entidades.Venda;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;

using System.Text;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItemUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaItensUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarAlertasEntregaPendenteUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.ObterListaItensAtualizadaUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Venda;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AtualizarListaEstoqueProdutoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.IncrementarQuantidadeMenorFracaoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase;
using static GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ListarPendentesEntregaPorClienteProdutosUseCase.ListarPendentesEntregaPorClienteProdutos;
using NHibernate;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.ObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Pedido.ObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamentoUseCase;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Produto.Contratos;
using GalraRo.Application.Orcamento.CasosDeUso.ItemPedido.DefinirQuantidadeUseCase;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarItensUseCase
{
    public class AdicionarItens : IAdicionarItens

    {
        #region Métodos

        /// <summary>
        /// Every collaborator is passed in rather than held in fields, so the class keeps no state
        /// between calls. The same session is handed to each step that reads parameters or pending
        /// deliveries.
        /// </summary>
        public ResultadoOperacao<AdicionarItensOutput> Executar(AdicionarItensInput input, IAdicionarItem adicionarItem,
                    IAtualizarTotaisOrcamento atualizarTotaisOrcamento, IObterListaItensAtualizada obterListaItensAtualizada,
                    IAtualizarListaItens atualizarListaItens, IAtualizarAlertasEntregaPendente atualizarAlertasEntregaPendente,
                    IObterParametro obterParametro, IListarPendentesEntregaPorClienteProdutos listarPendentesEntregaPorClienteProdutos, ISession session,
                    IAtualizarListaEstoqueProduto atualizarListaEstoqueProduto, IObterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                    IObterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                    IIncrementarQuantidadeMenorFracao incrementarQuantidadeMenorFracao, IDefinirQuantidade definirQuantidade,
                    ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes)
        {
            // Everything below lands in this outer catch and is returned as ErroDesconhecido
            // rather than thrown, including the DomainLayerException raised on purpose at the end.
            try
            {
                var log = new LogMU("AdicionarItens");

                var produtos = input.Produtos;
                var mensagensErros = new StringBuilder();
                var prod = string.Empty;
                var vendaSobEncomenda = false;
                // Read once before the loop and used only by the increment branch to find the line
                // to bump.
                var itensExistentes = input.Orcamento.ItensOrcamento_();

                var orcamento = input.Orcamento;
                // Cleared so that the sob-encomenda check after the loop sees only text set during
                // this call.
                orcamento._mensagemProdutoIncluidoSobEncomenda = string.Empty;

                var ambiente = string.Empty;

                // One-based position of the product, used as the prefix of its error message and
                // to pick the first product's ambiente.
                var index = 0;

                foreach (var produto in produtos)
                {
                    index++;
                    // A DomainLayerException for one product is recorded and the loop moves on to
                    // the next product. Any other exception leaves the loop and fails the whole
                    // call.
                    try
                    {
                        ItemOrcamento itemOrcamento = null;

                        // With DefinirPreco and no source system, every product is added on its
                        // own with prices set, and the repeat and tint rules are skipped.
                        if (input.DefinirPreco && input.Sistema == SistemaMU.NENHUM)
                        {
                            if (produto.Codigo == string.Empty)
                            {
                                // The message carries the product's position, e.g. "3 - Codigo do
                                // produto não foi informado" for the third product.
                                throw new DomainLayerException(index.ToString() + " - Codigo do produto não foi informado");
                            }
                            // Totals are held back (AtualizarTotais false) so they can be computed
                            // once after the loop. The returned budget replaces the local one, so
                            // the next product builds on it.
                            orcamento = adicionarItem.Executar(new AdicionarItemUseCase.AdicionarItemInput()
                            {
                                Produto = produto,
                                AtualizarTotais = false,
                                AtualizarIndices = true,
                                DefinirPrecos = input.DefinirPreco,
                                Orcamento = orcamento
                            },
                        obterListaItensAtualizada,
                        atualizarListaItens,
                        atualizarAlertasEntregaPendente,
                        obterParametro,
                        listarPendentesEntregaPorClienteProdutos,
                        session,
                        atualizarListaEstoqueProduto,
                        obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                        obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                        incrementarQuantidadeMenorFracao,
                        definirQuantidade,
                        atualizarTotaisOrcamento,
                        calcularTotaisSolicitadosTotaisPendentes
                            ).ResultadoSeguro().Orcamento;
                        }
                        else
                        {
                            // Products flagged to increment never create a line.
                            if (produto.AcaoProdutoRepetido == AcaoProdutoRepetido.IncrementarQuantidade)
                            {
                                // Plain products match on product code. Tinted products match on
                                // the base product code, the colour code and a Classe equal to
                                // itempedidovenda in any letter case. LastOrDefault picks the last
                                // listed match when several lines qualify.
                                itemOrcamento = ((produto.CorTinta == null)
                            ? itensExistentes.LastOrDefault(i => i.Codigo == produto.Codigo)
                            : itensExistentes.LastOrDefault(i => i.CodigoProdutoTinta == produto.Codigo && i.CodigoCorTinta == produto.CorTinta.Codigo && i.Classe.ToLower() == "itempedidovenda"));
                                // If no line matches, nothing is added for this product and no
                                // message is recorded.
                                if (itemOrcamento != null)
                                    vendaSobEncomenda = itemOrcamento.VendaSobEncomenda;
                                //adicionar quantidade
                                itemOrcamento?.IncrementarQuantidadeMenorFracao(produto.Quantidade);
                            }
                            else
                            {
                                // Tinted products are added one at a time through the single-item
                                // use case, this time passing the source system.
                                if (produto.CorTinta != null)
                                {
                                    orcamento = adicionarItem.Executar(new AdicionarItemUseCase.AdicionarItemInput()
                                    {
                                        Produto = produto,
                                        AtualizarTotais = false,
                                        AtualizarIndices = true,
                                        DefinirPrecos = input.DefinirPreco,
                                        Orcamento = orcamento,
                                        Sistema = input.Sistema
                                    },
                                obterListaItensAtualizada,
                                atualizarListaItens,
                                atualizarAlertasEntregaPendente,
                                obterParametro,
                                listarPendentesEntregaPorClienteProdutos,
                                session,
                                atualizarListaEstoqueProduto,
                                obterEstoqueFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                                obterFiliaisAutorizadasExibirQuantidadeEstoqueGridOrcamento,
                                incrementarQuantidadeMenorFracao,
                                definirQuantidade,
                                atualizarTotaisOrcamento,
                                calcularTotaisSolicitadosTotaisPendentes
                                    ).ResultadoSeguro().Orcamento;
                                }
                                else
                                {
                                    //guarda ambiente do primeiro produto
                                    if (index == 1)
                                    {
                                        // ambiente is taken only when the very first product of
                                        // the list reaches this branch. If the first product was
                                        // tinted or incremented, the batch is sent with an empty
                                        // ambiente.
                                        ambiente = produto.Ambiente;
                                    }

                                    if (prod != String.Empty) prod += "|";
                                    // Builds the batch as code;quantity;delivery-type entries
                                    // joined by a pipe. For example, products A (quantity 2, type
                                    // X) and B (quantity 1, type Y) give "A;2;X|B;1;Y".
                                    prod += produto.Codigo + ";" + produto.Quantidade.ToString() + ";" + produto.TipoEntregaPedido;
                                }

                            }
                        }
                    }
                    catch (DomainLayerException ex)
                    {
                        // Each message goes on its own line, so several failing products are
                        // reported together at the end.
                        mensagensErros.AppendLine(ex.Message);
                    }

                }

                // The budget's dynamic instance is called only when at least one product was
                // batched.
                if (prod != String.Empty)
                {
                    using (var pv = new InvokeContext(FenixSession.GetCurrent(), orcamento.DynamicInstance))
                    {
                        // atualiza total do orçamento para que o framework busque a propriedade atualizada posteriormente
                        var _itens = pv.Read(orc => orc.oItens);

                        // All batched products go in one AdicionarVarios call, with the single
                        // ambiente captured above.
                        pv.Call(i => i.AdicionarVarios(prod, ambiente), _ => _itens);

                        // Errors from the dynamic call are raised here, outside the per-product
                        // catch, so they end the whole operation in the outer catch.
                        pv.ThrowErrorsIfExists();
                    }

                    // Rebuilds _itensOrcamento after the batch call so the entity reflects what
                    // AdicionarVarios did. The alert and parameter use cases are passed through to
                    // that refresh.
                    orcamento._itensOrcamento = atualizarListaItens.Executar(new AtualizarListaItensUseCase.AtualizarListaItensInput()
                    {
                        Orcamento = orcamento,
                        Sistema = input.Sistema
                    },
                            session,
                            atualizarAlertasEntregaPendente,
                            obterParametro,
                            listarPendentesEntregaPorClienteProdutos
                            ).ResultadoSeguro().Itens;
                }

                // Totals are computed once here for all products, since every add above ran with
                // AtualizarTotais false.
                orcamento = atualizarTotaisOrcamento.Executar(new AdicionarTotaisOrcamentoUseCase.AtualizarTotaisOrcamentoInput()
                {
                    Orcamento = input.Orcamento
                },
                    calcularTotaisSolicitadosTotaisPendentes,
                    obterParametro,
                    session
                ).ResultadoSeguro().Orcamento;

                // The pending-delivery notice needs both a source system and the
                // EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO parameter equal to S.
                if (input.Sistema != SistemaMU.NENHUM && obterParametro.Igual("EXIBIR_MSG_ALERTA_ENTREGA_PENDENTE_ORCAMENTO", "S", session))
                {
                    // Codes come from every input product, including ones whose add failed or
                    // matched no line.
                    var codigosProdutos = produtos?.Select(i => i.Codigo).ToList();
                    if (orcamento.PossuiCliente && (codigosProdutos?.Any() ?? false))
                    {
                        var itensPedido = listarPendentesEntregaPorClienteProdutos.Executar(new ListarPendentesEntregaPorClienteProdutosInput()
                        {
                            CodigoCliente = orcamento.Cliente.Codigo,
                            CodigosProdutos = codigosProdutos
                        }, session).ResultadoSeguro().ItensPedido;
                        
                        if (itensPedido?.Any() ?? false)
                        {
                            // pex pluralises the header. One pending item gives "entrega pendente
                            // para o produto"; two or more give "entrega(s) pendente(s) para o(s)
                            // produto(s)".
                            var pex = itensPedido.Count > 1 ? "(s)" : string.Empty;
                            mensagensErros.AppendLine($"Este cliente possui entrega{pex} pendente{pex} para o{pex} produto{pex}:");

                            foreach (var itemPedido in itensPedido)
                            {
                                // One line per pending order item, with product code, order number
                                // and quantity.
                                mensagensErros.AppendLine($"Produto: {itemPedido.Produto.Codigo} - Pedido: {itemPedido.Pedido.Numero} - Quantidade: {itemPedido.Quantidade}");
                            }
                        }
                    }
                }

                // The notice shares the error buffer, so a pending delivery alone makes the call
                // fail with that text as its message. By then the items and totals above have
                // already been changed.
                if (mensagensErros.Length > 0) DomainLayerException.Throw<ItensTotaisOrcamentoContract>(mensagensErros.ToString(), this);

                // With DefinirPreco false, any sob-encomenda text gathered during this call is
                // raised as an error, placed after a header ending in an HTML line break.
                if (!input.DefinirPreco && orcamento._mensagemProdutoIncluidoSobEncomenda != string.Empty) DomainLayerException.Throw<ItensTotaisOrcamentoContract>("Produto(s) incluído(s) Sob Encomenda:<br>" + orcamento._mensagemProdutoIncluidoSobEncomenda, this);

                // Reached only when no message was collected and no sob-encomenda text applies.
                return ResultadoOperacao<AdicionarItensOutput>.Sucesso(new AdicionarItensOutput()
                { Orcamento = orcamento, });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<AdicionarItensOutput>.ErroDesconhecido(ex);
            }
        }
        #endregion
    }

    /// <summary>
    /// Request for Executar: the budget entity to change, the products to add, the source system
    /// that selects the branches above, and whether prices are set on add.
    /// </summary>
    public class AdicionarItensInput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }

        public IList<CriarItemOrcamentoContract> Produtos { get; set; }

        public SistemaMU Sistema { get; set; }

        /// <summary>
        /// True together with Sistema NENHUM selects the direct add path. False enables the
        /// sob-encomenda error after the loop.
        /// </summary>
        public bool DefinirPreco { get; set; }
    }

    public class AdicionarItensOutput
    {
        public Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
