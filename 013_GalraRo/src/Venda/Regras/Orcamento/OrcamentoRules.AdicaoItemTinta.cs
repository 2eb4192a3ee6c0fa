/*
 * Adds a paint item to a budget by driving the budget's dynamic instance through an InvokeContext
 * opened on the current Fenix session. The product is added to the tint control of the budget's
 * item collection using the product and colour codes. When the configured system is "REST",
 * delivery, branch, billing, price and order settings are applied to the new item, and the
 * quantity is applied under any configuration. Errors are raised only after all steps have run,
 * and the dynamic item is then read back into a typed ItemOrcamento.
 */
using System;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using System.Collections.Generic;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public GalraRo.Entidades.Venda.Orcamento.ItemOrcamento AdicionarItemTinta(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento.CriarItemOrcamentoContract produto)
        {
            // This runs before the context is opened, so any exception it raises stops the method
            // before any call is made on the budget's dynamic instance.
            VerificaProdutoBotaFora(produto);

            using (var catchError = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new System.Object();
                // The item collection is read once and reused: its oControleTinta is the target
                // both for adding the product here and for pricing the tint further down.
                dynamic itens = catchError.Read(i => i.oItens);

                // The object returned by Adicionar replaces the placeholder and is the target of
                // every later call on the item.
                item = catchError.Call(i => i.Adicionar(produto.Codigo, produto.CorTinta.Codigo), i => itens.oControleTinta);

                if (GalraRo.Core.FenixConfig.Sistema.Equals("REST"))
                {
                    if (!string.IsNullOrEmpty(produto.TipoEntregaPedido))
                        catchError.Call(i => i.cTipoEntrega = produto.TipoEntregaPedido, i => item);

                    if (!string.IsNullOrEmpty(produto.CodigoFilialRetirada))
                        catchError.Call(i => i.DefinirFilialRetirada(produto.CodigoFilialRetirada), i => item);

                    if (!string.IsNullOrEmpty(produto.CodigotFilialTransferencia))
                        catchError.Call(i => i.DefinirFilialTransferencia(produto.CodigotFilialTransferencia), i => item);

                    if (!string.IsNullOrEmpty(produto.Carga))
                        catchError.CallWithouException(i => i.cCarga = produto.Carga, i => item);

                    if (produto.TipoFaturamento.HasValue)
                    {
                        // The pickup branch is read back rather than taken from the contract, so a
                        // branch set just above through DefinirFilialRetirada already satisfies
                        // this check.
                        var filialRetirada = catchError.Read(i => i.ObterFilialRetirada(), i => item);
                        if (string.IsNullOrEmpty(filialRetirada))
                            throw new DomainLayerException("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada");

                        catchError.Call(i => i.DefinirTipoFaturamento(produto.TipoFaturamento?.ToInt32()), i => item);
                    }
                }

                // A zero or negative quantity is skipped, leaving whatever quantity Adicionar gave
                // the item.
                if (produto.Quantidade > 0)
                    catchError.Call(i => i.nQuantidade = produto.Quantidade, i => item);

                if (GalraRo.Core.FenixConfig.Sistema.Equals("REST") && produto.Preco > 0)
                {
                    // The price is set on the tint control against the item's tint id, not on the
                    // item itself.
                    dynamic idTinta = catchError.Read(i => i.ObterIDTinta(), i => item);
                    catchError.Call(i => i.InformarPrecoTinta(idTinta, produto.Preco), i => itens.oControleTinta);
                }

                if (GalraRo.Core.FenixConfig.Sistema.Equals("REST"))
                {
                    if (catchError.CallWithouException(i => i.ObterEncomenda() > 0, i => item))
                    {
                        // When ObterEncomenda returns more than zero, the delivery type becomes
                        // "F", overwriting any TipoEntregaPedido assigned earlier.
                        catchError.CallWithouException(i => i.cTipoEntrega = "F", i => item);

                        if (produto.Encomenda != null && produto.Encomenda.ComprarQuantidadeTotal == true)
                        {
                            catchError.CallWithouException(i => i.nComprarTotal = 1, i => item);
                            // For example, if ObterEncomenda returns 3 and the parameter is not
                            // "1", DefinirEncomenda(2) runs; a return of 1 or a parameter of "1"
                            // skips it.
                            var dEncomenda = catchError.Call(i => i.ObterEncomenda() == 1, i => item);
                            if (!dEncomenda && (GalraRo.Spring.Data.DomainBase<Parametro, IParametroRepository, GalraRo.Regras.Comum.IParametroRules>.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1"))
                            {
                                catchError.CallWithouException(i => i.DefinirEncomenda(2), i => item);
                            }
                        }
                    }

                    if (produto.DataMarcadaEntrega.HasValue)
                        catchError.Call(i => i.dEntregaMarcada = produto.DataMarcadaEntrega.Value, i => item);

                    if (produto.DataPrevisaoEntrega.HasValue)
                        catchError.Call(i => i.dPrevisaoEntrega = produto.DataPrevisaoEntrega.Value, i => item);

                    if (produto.TurnoEntrega.HasValue)
                        catchError.CallWithouException(i => i.cTurnoEntrega = produto.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" : produto.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty, i => item);

                    if (produto.ModalidadeEntrega.HasValue || produto.PontoRetirada.HasValue)
                        catchError.Call(i => i.DefinirModalidadeEntrega(produto.ModalidadeEntrega.GetValueOrDefault(), produto.PontoRetirada.GetValueOrDefault()), i => item);
                }

                // Errors gathered by the preceding calls surface here, before any value is read
                // into the result.
                catchError.ThrowErrorsIfExists();

                if (item == null)
                    return null;

                var itemOrcamento = new GalraRo.Entidades.Venda.Orcamento.ItemOrcamento(orcamento)
                {
                    CodigoProduto = catchError.Read(i => i.oProduto.ObterIdProduto(), i => item),
                    DescricaoProduto = catchError.Read(i => i.oProduto.ObterDescricaoProduto(), i => item),
                    Quantidade = catchError.Read(i => i.nQuantidade, i => item),
                    DespesasInclusas = catchError.Read(i => i.lRatearOutrasDespesas, i => item),
                    QuantidadeEstoque = catchError.Read(i => i.nQtdeDisponivel, i => item),
                    Lote = "Não disponível",
                    PrecoProduto = catchError.Read(i => i.nPreco, i => item),
                    ValorTotal = catchError.Read(i => i.ObterValorTotal(), i => item)
                };
                // The delivery type is read back after every change, so it reflects the "F"
                // override when that was applied.
                itemOrcamento.SetTipoEntrega(catchError.Read(i => i.cTipoEntrega, i => item));

                return itemOrcamento;
            }
        }

    }
}
