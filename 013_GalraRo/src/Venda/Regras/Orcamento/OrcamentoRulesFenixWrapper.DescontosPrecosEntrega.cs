/*
 * Pushes quote edits (freight per load, indicator, payment plan and installments, discounts,
 * insurance percentage, per-item price, markup, quantity, cost centre, delivery and billing type,
 * default route) into the dynamic instance held in orcamento.DynamicInstanceClass, then copies
 * values read back from it onto the local entity or contract. Each method opens its own
 * InvokeContext2 for the current user and makes all its calls through it. Item methods first
 * resolve the item with ObterPorId on oItens and use the returned Guid as the target of later
 * calls. Most methods end with AtualizarTotaisOrcamento so the entity's totals follow the change.
 * The discount methods share one sequence: read the old value, maybe call LimparPropriedades,
 * write, then copy the ObterTotais result.
 */
using System;
using GalraRo.Core;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Cliente;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        /// <summary>
        /// Writes the freight value and ticket for frete.Carga, reads both back for the same load,
        /// and overwrites the caller's frete with what was read, so the contract ends up holding
        /// the instance's values rather than the ones sent.
        /// </summary>
        public void DefinirFreteCarga(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            FreteContract frete)
        {
            // The using block disposes the context when the method leaves it, also when one of the
            // calls throws.
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // Value and ticket are both written before either is read, so the two reads see
                // the state after both writes.
                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValorCarga",
                    new object[] { frete.Carga, frete.Valor }, chainExpression: "oFrete")
                    ._(true, true);
                
                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirTicketCarga",
                    new object[] { frete.Carga, frete.Ticket }, chainExpression: "oFrete")
                    ._(true, true);

                // ObterValorCarga and ObterTicketCarga are called with only frete.Carga, so they
                // return whatever the instance holds for that load key.
                frete.Valor = context.CallInstanceMethod<double>(orcamento.DynamicInstanceClass, "ObterValorCarga",
                        new object[] { frete.Carga }, chainExpression: "oFrete")
                    ._(true, true);

                frete.Ticket = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTicketCarga",
                        new object[] { frete.Carga }, chainExpression: "oFrete")
                    ._(true, true);


                // Runs after the read-back so the totals are computed with the freight that the
                // instance holds.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Sets the indicator code, the cash-register commission flag and the billing address type
        /// on oIndicador, then replaces orcamento.Indicador with the one the repository returns.
        /// Unlike most methods here, it does not call AtualizarTotaisOrcamento.
        /// </summary>
        public void DefinirIndicador(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, IndicadorOrcamentoContract indicador)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[]
                    {
                        indicador.Codigo
                    }, chainExpression: "oIndicador")
                    ._(true, true);

                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirPagarComissaoNoCaixa",
                        new object[] { indicador.LiberarPagamentoComissaoCaixa }, chainExpression: "oIndicador")
                    ._(true, true);

                // The bool becomes a string code: EnderecoFaturamentoIndicador true sends "1",
                // false sends "2".
                context.CallInstanceMethod(orcamento.DynamicInstanceClass,
                        "DefinirTipoEnderecoFaturamento", new object[]
                        {
                            indicador.EnderecoFaturamentoIndicador ? "1" : "2"
                        }, chainExpression: "oIndicador")
                    ._(true, true);

                // The entity's Indicador is reloaded through the repository rather than built from
                // the contract, so fields the instance filled in during the three calls reach the
                // entity.
                orcamento.Indicador = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>
                    .Repository.ObterIndicador(orcamento);
            }
        }

        /// <summary>
        /// A code selects an installment through DefinirValor; null calls LimparPropriedades on the
        /// same chain instead. Either way orcamento.Parcelamento is then reloaded from the
        /// repository.
        /// </summary>
        public void DefinirParcelaPlanoPagamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            int? codigoParcela)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // Example: codigoParcela 3 calls DefinirValor(3); codigoParcela null only calls
                // LimparPropriedades.
                if (codigoParcela != null)
                {
                    context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor",
                            new object[] { codigoParcela }, chainExpression: "oParcelamento.oControlePlanodePagamento.oParcelaPlano")
                        ._(true, true);
                }
                else
                {
                    context.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades",
                            chainExpression: "oParcelamento.oControlePlanodePagamento.oParcelaPlano")
                        ._(true, true);
                }
                // Reloaded after both branches, so a cleared installment is reflected in the
                // entity as well.
                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>
                    .Repository.ObterParcelamento(orcamento);
            }
        }

        /// <summary>
        /// Writes only cNumeroPedidoCompraDoCliente on the instance; the local entity is left
        /// unchanged and totals are not recalculated.
        /// </summary>
        public void DefinirPedidoCompraOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            string pedidoCompra)
        {
            using (var context = InvokeContext2
                .GetForCurrentUser())

            {
                context.SetProperty(orcamento.DynamicInstanceClass, "cNumeroPedidoCompraDoCliente",
                        pedidoCompra)
                    ._(true, true);
            }
        }

        /// <summary>
        /// tipo picks one of four merchandise discount properties on oDesconto:
        /// ValorDescontoNacional, ValorDescontoImportado, PercentualDescontoNacional or
        /// PercentualDescontoImportado. Any other string, null included, reads nothing, writes
        /// nothing and skips the clear, but ObterTotais is still copied and totals updated.
        /// </summary>
        public void DefinirDescontoSobreMercadorias(
            GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double? valor,
            string tipo)
        {
            using (var context = InvokeContext2
                .GetForCurrentUser())
            {
                // Stays 0 when tipo matches none of the four names, which keeps the clear
                // condition below false.
                double valorAnterior = 0;
                if (tipo == "ValorDescontoNacional")
                {
                    valorAnterior = context.GetProperty<double>(orcamento.DynamicInstanceClass,
                            "nValorDescontoSobreMercadoriasNacionais", chainExpression: "oDesconto")
                        ._(true, true);
                }
                else if (tipo == "ValorDescontoImportado")
                {
                    valorAnterior = context.GetProperty<double>(orcamento.DynamicInstanceClass,
                            "nValorDescontoSobreMercadoriasImportadas", chainExpression: "oDesconto")
                        ._(true, true);
                }
                else if (tipo == "PercentualDescontoNacional")
                {
                    valorAnterior = context.GetProperty<double>(orcamento.DynamicInstanceClass,
                            "nPercentualDescontoSobreMercadoriasNacionais", chainExpression: "oDesconto")
                        ._(true, true);
                }
                else if (tipo == "PercentualDescontoImportado")
                {
                    valorAnterior = context.GetProperty<double>(orcamento.DynamicInstanceClass,
                            "nPercentualDescontoSobreMercadoriasImportadas", chainExpression: "oDesconto")
                        ._(true, true);
                }
                // LimparPropriedades runs only when a discount existed and the new value is null
                // or 0. Example: old national value 50, valor null clears then writes null; old 0,
                // valor 0 skips the clear and writes 0; old 50, valor 20 skips the clear and
                // writes 20.
                if (valorAnterior > 0 && (valor == null || valor.Value == 0))
                {
                    context.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades",
                            chainExpression: "oDesconto")
                        ._(true, true);
                }
                // Same four-way choice as the read above, done after the possible clear so the new
                // value is written after LimparPropriedades.
                if (tipo == "ValorDescontoNacional")
                {
                    context.SetProperty(orcamento.DynamicInstanceClass,
                        "nValorDescontoSobreMercadoriasNacionais", valor, chainExpression: "oDesconto")._(true, false);
                }
                else if (tipo == "ValorDescontoImportado")
                {
                    context.SetProperty(orcamento.DynamicInstanceClass,
                        "nValorDescontoSobreMercadoriasImportadas", valor, chainExpression: "oDesconto")._(true, false);
                }
                else if (tipo == "PercentualDescontoNacional")
                {
                    context.SetProperty(orcamento.DynamicInstanceClass,
                        "nPercentualDescontoSobreMercadoriasNacionais", valor, chainExpression: "oDesconto")._(true, false);
                }
                else if (tipo == "PercentualDescontoImportado")
                {
                    context.SetProperty(orcamento.DynamicInstanceClass,
                        "nPercentualDescontoSobreMercadoriasImportadas", valor, chainExpression: "oDesconto")._(true, false);
                }

                // ObterTotais is called on the instance itself with no chain expression, and its
                // string result is passed through DeserializeJson._<TotaisOrcamentoContract>.
                var retorno = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTotais")
                    ._(true, true);

                var totais = retorno?.Pipe(DeserializeJson._<TotaisOrcamentoContract>);

                // Nine discount fields are copied, not just the one that was edited, because a
                // change in one discount can change the others and the accumulated values.
                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais =
                    totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas =
                    totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;
                // Called after the nine discount fields are copied, so it runs with the new
                // discount state on the entity.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Same sequence as DefinirDescontoSobreMercadorias but for the single nPercentualDesconto
        /// on oDesconto: read old, clear if removing, write, copy totals.
        /// </summary>
        public void DefinirPercentualDesconto(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            double? percentualDesconto)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                double percentualAnterior = context.GetProperty<double>(orcamento.DynamicInstanceClass,
                        "nPercentualDesconto", chainExpression: "oDesconto")
                    ._(true, true);

                // Example: old 10 and new null or 0 calls LimparPropriedades; old 0 and new 0 does
                // not; old 10 and new 5 does not.
                if (percentualAnterior > 0 && (percentualDesconto == null || percentualDesconto.Value == 0))
                {
                    context.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades",
                            chainExpression: "oDesconto")
                        ._(true, true);
                }

                // Written after the possible clear; a null percentualDesconto is passed through as
                // null.
                context.SetProperty(orcamento.DynamicInstanceClass, "nPercentualDesconto", percentualDesconto,
                        chainExpression: "oDesconto")
                    ._(true, false);

                // The totals are read back and copied into the same nine fields as in the other
                // discount methods.
                var retorno = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTotais")
                    ._(true, true);

                var totais = retorno?.Pipe(DeserializeJson._<TotaisOrcamentoContract>);

                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais =
                    totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas =
                    totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Order differs from the other discount methods: the value is written first, and
        /// LimparPropriedades then runs whenever the new value is null or 0, whatever the previous
        /// value was.
        /// </summary>
        public void DefinirPercentualDescontoAcumulado(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            double? percentualDescontoAcumulado)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // null is sent as 0, so the property always receives a number. Example: null
                // writes 0 and then clears; 7.5 writes 7.5 and skips the clear.
                context.SetProperty(orcamento.DynamicInstanceClass, "nPercentualDescontoAcumulado",
                        percentualDescontoAcumulado == null ? 0 : percentualDescontoAcumulado.Value,
                        chainExpression: "oDesconto")
                    ._(true, false);

                // No previous-value check here, unlike DefinirPercentualDesconto, so clearing
                // happens even if the accumulated discount was already 0.
                if (percentualDescontoAcumulado == null || percentualDescontoAcumulado.Value == 0)
                {
                    context.CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades",
                            chainExpression: "oDesconto")
                        ._(true, true);
                }

                var retorno = context.CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTotais")
                    ._(true, true);

                var totais = retorno?.Pipe(DeserializeJson._<TotaisOrcamentoContract>);

                // The same nine discount fields are copied from the totals result before
                // AtualizarTotaisOrcamento runs.
                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais = totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Writes the delivery insurance percentage and recalculates totals; no other entity field
        /// is copied back.
        /// </summary>
        public void DefinirPercentualSeguroEntrega(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double percentualSeguroEntrega)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // nPercSeguro is set on the instance itself, with no chain expression.
                context.SetProperty(orcamento.DynamicInstanceClass, "nPercSeguro", percentualSeguroEntrega)
                    ._(true, true);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Turns on plan-based payment and selects the plan by code; the entity is updated locally
        /// and Parcelamento is not reloaded here.
        /// </summary>
        public void DefinirPlanoPagamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            int codigoPlanoPagamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // lUsarPlanoDePagamento is set to true on oParcelamento before the plan code is
                // sent through DefinirValor.
                context.SetProperty(orcamento.DynamicInstanceClass, "lUsarPlanoDePagamento",
                        true, chainExpression: "oParcelamento")
                    ._(true, true);

                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[]
                {
                    codigoPlanoPagamento
                }, chainExpression: "oParcelamento.oControlePlanodePagamento.oPlanoDePagamento")._(true, true);

                // The entity mirrors the switch to plan-based payment: its payment form code is
                // set to 0 and UtilizaPlanoPagamento to true, without reading either back.
                orcamento.CodigoFormaPagamento = 0;
                orcamento.UtilizaPlanoPagamento = true;
            }
        }

        /// <summary>
        /// Sets whether the payment plan has a down payment, then reloads orcamento.Parcelamento
        /// from the repository.
        /// </summary>
        public void DefinirPlanoPagamentoComEntrada(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, bool comEntrada)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // lTemEntrada lives on oParcelamento.oControlePlanodePagamento.
                context.SetProperty(orcamento.DynamicInstanceClass, "lTemEntrada", comEntrada,
                        chainExpression: "oParcelamento.oControlePlanodePagamento")
                    ._(true, true);
                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>
                    .Repository.ObterParcelamento(orcamento);
            }
        }

        /// <summary>
        /// Writes the down-payment amount and reloads orcamento.Parcelamento; totals are not
        /// recalculated here.
        /// </summary>
        public void DefinirPlanoPagamentoValorEntrada(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
            double valorEntrada)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // nValorParcelaEntrada is set directly on the orcamento instance, without a chain
                // expression.
                context.SetProperty(orcamento.DynamicInstanceClass, "nValorParcelaEntrada", valorEntrada)
                    ._(true, true);

                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>
                    .Repository.ObterParcelamento(orcamento);
            }
        }

        /// <summary>
        /// Each nullable argument is written only when it has a value; both price and bonus are
        /// then read back into the item whatever was passed.
        /// </summary>
        public void DefinirPrecoProdutoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, double? precoProduto, double? percentualBonificacao)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The Guid from ObterPorId on oItens is the handle used as the target of every
                // later item call in this method.
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, chainExpression: "oItens")._(true, true);
                // Example: percentualBonificacao 5 and precoProduto null writes only nBonificacao,
                // yet PrecoProduto is still refreshed from nPreco below.
                if(percentualBonificacao.HasValue)
                    context.SetProperty(itemDeOrcamentoPorIdentificador, "nBonificacao", percentualBonificacao.Value)
                        ._(true, false);

                if (precoProduto.HasValue)
                    context.SetProperty(itemDeOrcamentoPorIdentificador, "nPreco", precoProduto.Value)
                        ._(true, false);

                // Read back after both writes so the entity holds the values the item has, which
                // also covers arguments that were null.
                itemOrcamento.PercentualBonificacao = context.GetProperty<double>(itemDeOrcamentoPorIdentificador,
                        "nBonificacao")._(true, false);
                itemOrcamento.PrecoProduto = context.GetProperty<double>(itemDeOrcamentoPorIdentificador,
                        "nPreco")
                    ._(true, false);
                
                // Totals are recalculated after the item's price and bonus have been copied to the
                // entity.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Passes the wanted markup, possibly null, to CalcularPrecoVendaPeloMarkup on the item,
        /// then reads the resulting markup and price back into the entity.
        /// </summary>
        public void DefinirMarkUpItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, double? markUpPretendido)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, chainExpression: "oItens")._(true, true);
             
                // markUpPretendido is passed as it is, so a null reaches
                // CalcularPrecoVendaPeloMarkup unchanged.
                context.CallInstanceMethod(itemDeOrcamentoPorIdentificador, "CalcularPrecoVendaPeloMarkup", new object[] { markUpPretendido })
                    ._(true, false);

                // PercentualMarkUp is set from nPercentualMarkUpReal on oMarkUpItem, the value the
                // item holds after the call, not from the requested markup.
                itemOrcamento.PercentualMarkUp = context.GetProperty<double>(itemDeOrcamentoPorIdentificador,
                        "nPercentualMarkUpReal", chainExpression: "oMarkUpItem")
                    ._(true, false);

                // The price is read after CalcularPrecoVendaPeloMarkup so it matches the markup
                // read just above.
                itemOrcamento.PrecoProduto = context.GetProperty<double>(itemDeOrcamentoPorIdentificador, "nPreco")
                    ._(true, false);
                
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Paint price is keyed by the item's CodigoTinta through oItens.oControleTinta, not by the
        /// item Guid.
        /// </summary>
        public void DefinirPrecoTintaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, double preco)
        {
            // Without a paint code the method returns before opening a context, so nothing is sent
            // and totals are not recalculated.
            if (!itemOrcamento.CodigoTinta.HasValue) return;
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                context.CallInstanceMethod(orcamento.DynamicInstanceClass, "InformarPrecoTinta",
                        new object[]
                        {
                            itemOrcamento.CodigoTinta.Value,
                            preco
                        }, chainExpression: "oItens.oControleTinta")
                    ._(true, true);

                // PrecoTinta is nullable, so ObterPrecoTinta's result is stored as returned,
                // including null.
                itemOrcamento.PrecoTinta = context.CallInstanceMethod<double?>(orcamento.DynamicInstanceClass,
                        "ObterPrecoTinta", new object[]
                        {
                            itemOrcamento.CodigoTinta.Value
                        }, chainExpression: "oItens.oControleTinta")
                    ._(true, true);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Writes the quantity on the item, refreshes VendaSobEncomenda from ObterEncomenda and
        /// recalculates totals.
        /// </summary>
        public void DefinirQuantidadeItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, double quantidade, double? quantidadeSolicitada = null)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The item handle comes from ObterPorId on oItens with the entity's Identificador.
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, chainExpression: "oItens")._(true, true);

                // ObterEncomenda is called only after nQuantidade is written, so the made-to-order
                // flag reflects the new quantity.
                context.SetProperty(itemDeOrcamentoPorIdentificador, "nQuantidade", quantidade)
                    ._(true, false);
                
                // The item counts as made to order when ObterEncomenda is above zero, as in the
                // delivery-type method.
                itemOrcamento.VendaSobEncomenda = context.CallInstanceMethod<int>(itemDeOrcamentoPorIdentificador,
                        "ObterEncomenda")
                    ._(true, false) > 0;
                
                AtualizarTotaisOrcamento(orcamento);
            }
        }
        /// <summary>
        /// Sends the cost-centre id to the item through DefinirIdCentroCusto and recalculates
        /// totals; nothing is read back into the entity.
        /// </summary>
        public void DefinirIdCentroCustoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, int idCentroCusto)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, chainExpression: "oItens")._(true, true);
                context.CallInstanceMethod(itemDeOrcamentoPorIdentificador, "DefinirIdCentroCusto", new object[] { idCentroCusto })
                    ._(true, false);
                
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Works on a TipoEntregaOrcamentoContract rather than the item entity, and writes the
        /// values read back into that same contract, which the caller sees. Totals are not
        /// recalculated.
        /// </summary>
        public void DefinirTipoEntregaCargaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, TipoEntregaOrcamentoContract itemOrcamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                // The lookup key here is CodigoObjetoItem, not an Identificador as in the other
                // item methods.
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.CodigoObjetoItem }, chainExpression: "oItens")._(true, true);

                // When IsNull reports no item for that key, the method returns and the contract is
                // left exactly as passed.
                if (context.IsNull(itemDeOrcamentoPorIdentificador)
                    ._(true, true))
                {
                    return;
                }
                // Delivery option and load are written before either is read, so both reads see
                // the state after both writes.
                context.SetProperty(itemDeOrcamentoPorIdentificador, "cTipoEntregaExpedicao", itemOrcamento.OpcaoEntrega)
                    ._(true, false);
                context.SetProperty(itemDeOrcamentoPorIdentificador, "cCarga", itemOrcamento.Carga)
                    ._(true, false);

                itemOrcamento.OpcaoEntrega = context.GetProperty<string>(itemDeOrcamentoPorIdentificador,
                        "cTipoEntregaExpedicao")
                    ._(true, true);
                itemOrcamento.Carga = context.GetProperty<string>(itemDeOrcamentoPorIdentificador, "cCarga")
                    ._(true, true);
            }
        }

        /// <summary>
        /// Writes the delivery type on the item, copies the scheduled and expected delivery dates
        /// and the made-to-order flag into the entity, recalculates totals and returns the delivery
        /// type the item then holds.
        /// </summary>
        public string DefinirTipoEntregaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, string codigoTipoEntrega)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                string tipoEntrega = codigoTipoEntrega;
                var itemDeOrcamentoPorIdentificador = context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, chainExpression: "oItens")._(true, true);

                context.SetProperty(itemDeOrcamentoPorIdentificador, "cTipoEntrega", codigoTipoEntrega)
                    ._(true, false);
                
                // Both dates are read as nullable DateTime, so an item without a date leaves null
                // in the entity.
                itemOrcamento.DataMarcadaEntrega = context.GetProperty<DateTime?>(itemDeOrcamentoPorIdentificador,
                        "dEntregaMarcada")
                    ._(true, true);
                
                itemOrcamento.DataPrevisaoEntrega = context.GetProperty<DateTime?>(itemDeOrcamentoPorIdentificador,
                    "dPrevisaoEntrega")
                    ._(true, true);
                
                // Read after cTipoEntrega is written, so the made-to-order flag follows the new
                // delivery type.
                itemOrcamento.VendaSobEncomenda = context.CallInstanceMethod<int>(itemDeOrcamentoPorIdentificador,
                        "ObterEncomenda")
                    ._(true, true) > 0;
                
                AtualizarTotaisOrcamento(orcamento);
                // cTipoEntrega is read after AtualizarTotaisOrcamento, so the caller gets the
                // value the item holds after totals run, which may not equal codigoTipoEntrega.
                tipoEntrega = context.GetProperty<string>(itemDeOrcamentoPorIdentificador, "cTipoEntrega")
                    ._(true, true);
                return tipoEntrega;
            }
        }

        /// <summary>
        /// Sends the billing type to the item through DefinirTipoFaturamento as an int and
        /// recalculates totals.
        /// </summary>
        public void DefinirTipoFaturamentoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, TiposFaturamentoItemOrcamento? tipoFaturamento)
        {
            using (var context = InvokeContext2.GetForCurrentUser())
            {
                var itemDeOrcamentoPorIdentificador =
                    context.CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass,
                            "ObterPorId", new object[]
                            {
                                itemOrcamento.Identificador
                            }, chainExpression: "oItens")
                        ._(true, true);

                // A null tipoFaturamento sends 1; otherwise the enum is cast to its int value.
                context.CallInstanceMethod(itemDeOrcamentoPorIdentificador, "DefinirTipoFaturamento",
                        new object[] { tipoFaturamento != null ? (int)tipoFaturamento : 1 }
                        )
                    ._(true, false);

                AtualizarTotaisOrcamento(orcamento);
            }
        }
        /// <summary>
        /// Writes the default route code on oEndereco only; the entity is not updated and totals
        /// are not recalculated.
        /// </summary>
        public void DefinirRoteiroPadrao(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string codigoRoteiroPadrao)
        {

            using (var context = InvokeContext2
                .GetForCurrentUser())
            {
                // codigoRoteiroPadrao is passed as given, with no check for null or an empty
                // string.
                context.SetProperty(orcamento.DynamicInstanceClass, "cRoteiroDefault", codigoRoteiroPadrao,chainExpression: "oEndereco")
                    ._(true, true);
            }

        }
    }
}
