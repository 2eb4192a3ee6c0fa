/*
 * Adds a product as a new item of a quote by driving the quote's dynamic instance through an
 * InvokeContext opened on the current Fenix session, then returns the matching stored
 * ItemOrcamento. The product is first checked by VerificaProdutoBotaFora. Each optional field of
 * the contract is applied to the new item only when it is filled in. Several steps branch on
 * whether FenixConfig.Sistema is "REST". After optional total refresh, the item's object id is
 * used to load the stored record, and any errors still held by the context are thrown before
 * returning.
 */
using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Regras.Comum;
using GalraRo.Core.Exceptions;
using GalraRo.Integracao.Fenix;
using GalraRo.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.ItemOrcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public ItemOrcamento AdicionarItem(Entidades.Venda.Orcamento.Orcamento orcamento, CriarItemOrcamentoContract produto, bool atualizarTotais = true, bool definirPreco = false)
        {
            VerificaProdutoBotaFora(produto);

            using (var ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();

                // The items collection is read once and used as the target of Adicionar, which
                // creates the item from the product code.
                object itens = ctx.Read(i => i.oItens);
                item = ctx.Call(i => i.Adicionar(produto.Codigo), i => itens);
                if (item == null)
                    ctx.ThrowErrorsIfExists();

                if (!string.IsNullOrEmpty(produto.TipoEntregaPedido))
                    ctx.Call(i => i.cTipoEntrega = produto.TipoEntregaPedido, i => item);                

                if (!string.IsNullOrEmpty(produto.CodigoFilialRetirada))
                    ctx.Call(i => i.DefinirFilialRetirada(produto.CodigoFilialRetirada), i => item);

                if (!string.IsNullOrEmpty(produto.CodigotFilialTransferencia))
                    ctx.Call(i => i.DefinirFilialTransferencia(produto.CodigotFilialTransferencia), i => item);

                if (!string.IsNullOrEmpty(produto.Carga))
                    ctx.CallWithouException(i => i.cCarga = produto.Carga, i => item);

                if (produto.TipoFaturamento != null)
                {
                    // With definirPreco, a billing type is only accepted once the item already has
                    // a pickup branch, so CodigoFilialRetirada must be set earlier in this same
                    // call or already resolved by the item.
                    if (definirPreco)
                    {
                        if (string.IsNullOrEmpty(ctx.Read(i => i.ObterFilialRetirada(), i => item)))
                            throw new DomainLayerException("Não é possível definir \"TipoFaturamento\" para item sem filial de retirada");
                    }

                    ctx.Call(i => i.DefinirTipoFaturamento(produto.TipoFaturamento?.ToInt32()), i => item);
                }

                // Zero or negative quantities are skipped and leave the item's own quantity as is.
                if (produto.Quantidade > 0)
                {
                    ctx.CallWithouException(i => i.nQuantidade = produto.Quantidade, i => item);

                    // In REST mode the item may adjust the quantity it was given; reading it back
                    // makes the change visible. For example, asking for 5 and reading back 6
                    // throws, naming both values.
                    if (FenixConfig.Sistema.Equals("REST"))
                    {
                        var quantidade = ctx.Read(i => i.nQuantidade, i => item);
                        if (quantidade != produto.Quantidade)
                        {
                            throw new DomainLayerException("Não foi possível usar a quantidade informada, verifique a venda mínima do produto [" + produto.Codigo + "] - Quant. Informada:" + produto.Quantidade + " - Quant. Ajustada: " + quantidade);
                        }
                    }
                }

                // A price is applied only when definirPreco is true and the price is positive;
                // REST mode goes through DefinirPreco instead of writing nPreco directly.
                if (produto.Preco > 0 && definirPreco)
                {
                    if (FenixConfig.Sistema.Equals("REST"))
                        ctx.Call(i => i.DefinirPreco(produto.Preco), i => item);
                    else
                        ctx.CallWithouException(i => i.nPreco = produto.Preco, i => item);
                }

                if (ctx.CallWithouException(i => i.ObterEncomenda() > 0, i => item))
                {
                    ctx.CallWithouException(i => i.cTipoEntrega = "F", i => item);

                    // Only when the contract asks to buy the total quantity is nComprarTotal set
                    // and ObterEncomenda read again.
                    if (produto.Encomenda != null && produto.Encomenda.ComprarQuantidadeTotal.GetValueOrDefault())
                    {
                        ctx.CallWithouException(i => i.nComprarTotal = 1, i => item);
                        var simulacao = ctx.Call(i => i.ObterEncomenda() == 1, i => item);

                        // If ObterEncomenda is no longer 1 and the TRATAR_VENDAS_SOB_ENCOMENDA
                        // parameter is not "1", the order mode is set to 2.
                        if (!simulacao && Parametro.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1")
                        {
                            ctx.CallWithouException(i => i.DefinirEncomenda(2), i => item);
                        }
                    }
                }

                if (FenixConfig.Sistema.Equals("REST"))
                {
                    if (produto.DataMarcadaEntrega != null)
                        ctx.Call(i => i.dEntregaMarcada = produto.DataMarcadaEntrega.Value, i => item);

                    if (produto.DataPrevisaoEntrega != null)
                        ctx.Call(i => i.dPrevisaoEntrega = produto.DataPrevisaoEntrega.Value, i => item);
                }
                else
                {
                    if (produto.DataMarcadaEntrega != null)
                        ctx.CallWithouException(i => i.dEntregaMarcada = produto.DataMarcadaEntrega.Value, i => item);

                    if (produto.DataPrevisaoEntrega != null)
                        ctx.CallWithouException(i => i.dPrevisaoEntrega = produto.DataPrevisaoEntrega.Value, i => item);
                }

                // Manha maps to "M", Tarde to "T", and any other turn clears the field.
                if (produto.TurnoEntrega != null)
                    ctx.CallWithouException(i => i.cTurnoEntrega = produto.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" : produto.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty, i => item);

                // If only one of the two values is given, the other is passed as its type's
                // default through GetValueOrDefault.
                if (produto.ModalidadeEntrega != null || produto.PontoRetirada != null)
                    ctx.Call(i => i.DefinirModalidadeEntrega(produto.ModalidadeEntrega.GetValueOrDefault(), produto.PontoRetirada.GetValueOrDefault()), i => item);

                // When false, the quote totals are left for the caller to refresh.
                if (atualizarTotais)
                    AtualizarTotaisOrcamento(orcamento);

                // The item's object id links the live dynamic item to its stored row in the
                // repository.
                int id = (int)ctx.Read(i => i.ObterIDObjeto(), i => item);

                var retorno = ItemOrcamento.Repository.ObterItemOrcamentoPorIdItemObjeto(orcamento, id);
                // The returned entity keeps the same live item, so later calls on it act on the
                // object built here.
                retorno.DynamicInstance = item;

                ctx.ThrowErrorsIfExists();

                return retorno;
            }
        }
    }
}
