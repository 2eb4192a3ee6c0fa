/*
 * Translates sales-quote edits (payment form, installments, item options, authorized buyer) into
 * calls on the quote's dynamic instance, reached through an invocation context, and copies
 * computed results back onto the local domain objects. Each public method opens its own context
 * for the current user and disposes it on exit. Calls address nested objects either through a
 * dotted path argument such as "oParcelamento.oFormaDePagamento" or by first fetching a child
 * handle, for example an item through "oItens" ObterPorId, and then acting on it. Most methods
 * that change values end by calling AtualizarTotaisOrcamento, which reads the totals back as JSON
 * and overwrites the quote's local totals.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System;
using Parcela = GalraRo.Financeiro.Contratos.Parcelamento.ParcelaContract;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;
using GalraRo.Core.Exceptions;
using GalraRo.Venda.Contratos.Orcamento.Autorizado;

using SituacaoVenda = GalraRo.Comum.SituacaoVenda;
namespace GalraRo.Venda.Regras.Orcamento
{
    using Domain = GalraRo.Entidades.Venda.Orcamento.Orcamento;
    public partial class OrcamentoRulesFenixWrapper : IOrcamentoRules
    {
        #region Normais

        /// <summary>
        /// Codes above 7 count as a selection and anything else clears the field. Example: form 10,
        /// document 12, validar false and 3 installments turns off the payment plan, sets both
        /// values, sets 3 card installments and refreshes totals. With validar true, the same
        /// values run Validar instead of setting the installment count. With form 5, only the form
        /// is cleared, and UtilizaPlanoPagamento keeps its previous value.
        /// </summary>
        public void AtualizarFormaPagamentoOrcamento(Domain orcamento, int codigoFormaPagamento, int? codigoTipoDocumento, bool validar = false, int? quantidadeParcelas = null)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                #region Forma de Pagamento

                // Choosing an explicit payment form turns off the payment plan, both on the remote
                // installment object and on the local quote, so the two stay in step.
                if (codigoFormaPagamento > 7)
                {
                    contexto
                         .SetProperty(orcamento.DynamicInstanceClass, "lUsarPlanoDePagamento", false, "oParcelamento")
                         .Is();

                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { codigoFormaPagamento }, "oParcelamento.oFormaDePagamento")
                        .Is();

                    orcamento.UtilizaPlanoPagamento = false;
                }
                else
                {
                    // No valid form code was given, so the remote form is reset. The plan flag is
                    // left unchanged here.
                    contexto
                         .CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", null, "oParcelamento.oFormaDePagamento")
                         .Is();
                }
                #endregion

                #region Tipo de Documento

                // A null or non-positive-range document code clears the document type rather than
                // leaving an earlier choice in place.
                if (codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { codigoTipoDocumento.Value }, "oParcelamento.oTipoDeDocumento")
                        .Is();


                }
                else
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", null, "oParcelamento.oTipoDeDocumento")
                        .Is();
                }

                #endregion

                #region Quantidade de parcelas somente na importação de solicitações


                // The installment count is only pushed outside validation and only when both form
                // and document type were actually set above.
                if (!validar && codigoFormaPagamento > 7 && codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                {
                    // A count of 1 or less, or null, leaves the remote default count untouched.
                    if (quantidadeParcelas.HasValue && quantidadeParcelas.Value > 1)
                    {
                        contexto
                            .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirQtdeParcelasCartaoNaImportacao",
                                                new object[] { quantidadeParcelas.Value }, "oParcelamento")
                            .Is();
                    }
                }

                #endregion

                #region Valida Parcelamento

                // Validation runs only when both codes are valid, so clearing calls never trigger
                // it.
                if (validar && codigoFormaPagamento > 7 && codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "Validar", null, "oParcelamento")
                        .Is();
                }


                #endregion

                // Totals are refreshed even when both codes were cleared, so the local quote
                // always reflects the remote state after this call.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Copies every editable field of the local installment onto the matching remote
        /// installment, found by its Codigo inside "oParcelamento". Totals are not refreshed here.
        /// </summary>
        public void AtualizarParcela(Domain orcamento, Parcela parcela)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var fenixParcela = contexto
                                        .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { parcela.Codigo }, "oParcelamento")
                                        .Is();

                // A missing installment aborts before any property is written, so a failed lookup
                // never leaves a partial update.
                if (contexto.IsNull(fenixParcela, true).Is())
                {
                    throw new Exception(string.Format("Falha ao obter a parcela: {0} para edição", parcela.Codigo));
                }

                // The remote error log is cleared before the setters run, so any errors logged
                // afterwards come from this update alone.
                contexto
                    .CallInstanceMethod(fenixParcela, "LimparLogErro")
                    .Is();

                contexto
                    .SetProperty(fenixParcela, "dDataVencimento", parcela.Vencimento)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "nValorParcela", parcela.Valor)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "nOIDTipoDocumento", parcela.IdTipoDocumento)
                    .Is();
                // The installment type is sent as the text of its integer value, for example "2"
                // rather than the enum name.
                contexto
                    .SetProperty(fenixParcela, "cTipoParcela", parcela.Tipo.ToInt32().ToString())
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "cNumeroDocumento", parcela.NumeroDocumento)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "lRecebimentoNaEntrega", parcela.RecebimentoNaEntrega)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "cCodigoCMC7", parcela.CodigoCMC7)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "cNumeroBanco", parcela.NumeroBanco)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "cNumeroAgencia", parcela.NumeroAgencia)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "cNumeroConta", parcela.NumeroConta)
                    .Is();
                // A null bearer account is sent as 0 because the remote property takes a plain
                // number.
                contexto
                    .SetProperty(fenixParcela, "nContaPortadora", parcela.ContaPortadora.HasValue ? parcela.ContaPortadora.Value : 0)
                    .Is();
                contexto
                    .SetProperty(fenixParcela, "nQtdeParcelasCartao", parcela.QuantidadeParcelasCartao)
                    .Is();
            }
        }

        /// <summary>
        /// Walks from the quote's installments to the financing-contract installments and updates
        /// only the document and bank fields of the one whose id matches parcelaContrato.Codigo.
        /// Each hop throws if the remote object is missing.
        /// </summary>
        public void AtualizarParcelaContrato(Domain orcamento, Parcela parcelaContrato)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var parcelaBrada = 0;

                // The number of installments is obtained first, because that count itself is used
                // below as the position to fetch.
                parcelaBrada = contexto
                                    .CallInstanceMethod<int>(orcamento.DynamicInstanceClass, "ObterQuantidade", null, "oParcelamento")
                                    .Is();

                // Zero or a negative count means the quote has no installments to edit.
                if( parcelaBrada <= 0 )
                {
                    throw new Exception("Falha ao obter a parcelas do orçamento para edição");
                }

                // The count is passed straight to Obter, so with three installments this calls
                // Obter(3).
                var parcela = contexto
                                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "Obter", new object[] { parcelaBrada }, "oParcelamento")
                                    .Is();

                if (contexto.IsNull(parcela, true).Is())
                {
                    throw new Exception(string.Format("Falha ao obter a parcela {0} para edição", parcelaBrada));
                }

                // This is the financing-contract collection that hangs off that installment. The
                // contract installment is looked up in it by id, not on the quote.
                var parcelaContratoTupl = contexto
                                                .GetProperty<Guid>(parcela, "oParcelasFinanciamento")
                                                .Is();

                if (contexto.IsNull(parcelaContratoTupl, true).Is())
                {
                    throw new Exception("Falha ao obter parcelas do contrato de financiamento para edição");
                }

                var fenixParcelaContrato = contexto
                                        .CallInstanceMethod<Guid>(parcelaContratoTupl, "ObterPorId", new object[] { parcelaContrato.Codigo })
                                        .Is();

                if (contexto.IsNull(fenixParcelaContrato, true).Is())
                {
                    throw new Exception(string.Format("Falha ao obter a parcela: {0} para edição", parcelaContrato.Codigo));
                }

                contexto
                    .CallInstanceMethod(fenixParcelaContrato, "LimparLogErro")
                    .Is();

                contexto
                    .SetProperty(fenixParcelaContrato, "cNumeroDocumento", parcelaContrato.NumeroDocumento)
                    .Is();
                contexto
                    .SetProperty(fenixParcelaContrato, "cNumeroBanco", parcelaContrato.NumeroBanco)
                    .Is();
                contexto
                    .SetProperty(fenixParcelaContrato, "cNumeroAgencia", parcelaContrato.NumeroAgencia)
                    .Is();
                contexto
                    .SetProperty(fenixParcelaContrato, "cNumeroConta", parcelaContrato.NumeroConta)
                    .Is();
            }
        }

        /// <summary>
        /// Only sets the remote recalculation flag. Nothing is recalculated or refreshed locally by
        /// this call.
        /// </summary>
        public void AtualizarRecalcularParcelas(Domain orcamento, bool recalcular)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                contexto
                    .SetProperty(orcamento.DynamicInstanceClass, "lRecalcularParcelas", recalcular, "oParcelamento")
                    .Is();
            }
        }

        /// <summary>
        /// Same pattern as AtualizarRecalcularParcelas, but for the flag that controls
        /// recalculating due dates at invoicing.
        /// </summary>
        public void AtualizarRecalcularVencimentoNoFaturamento(Domain orcamento, bool recalcular)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                contexto
                    .SetProperty(orcamento.DynamicInstanceClass, "lRecalcularVencimentoNoFaturamento", recalcular, "oParcelamento")
                    .Is();
            }
        }
        #endregion

        #region Métodos (utilizados pela Solid)

        /// <summary>
        /// The remote quote returns its totals as a JSON string, which is deserialized into
        /// TotaisOrcamentoContract and copied field by field onto the local quote. Many other
        /// methods here call this after each change.
        /// </summary>
        public void AtualizarTotaisOrcamento(Domain orcamento)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var totaisOrcamento = contexto
                             .CallInstanceMethod<string>(orcamento.DynamicInstanceClass, "ObterTotais")
                             .Is()
                             .Pipe(DeserializeJson.From<TotaisOrcamentoContract>);

                // Merchandise total and freight are copied before the freight check and before
                // CalcularTotaisSolicitadosTotaisPendentes, so both see these two fresh values
                // while the remaining fields still hold their previous values.
                orcamento.ValorTotalMercadorias = totaisOrcamento.ValorTotalMercadorias;
                orcamento.ValorFrete = totaisOrcamento.ValorFrete;

                // Released freight is captured once: the quote must have a release status other
                // than Cancelado and a nonzero number, and the PreencheuFreteLiberado flag must be
                // unset. Setting the flag keeps later refreshes from overwriting the first
                // captured value.
                if((orcamento.SituacaoLiberado.HasValue) && (orcamento.SituacaoLiberado.Value != SituacaoVenda.Cancelado) && (orcamento.Numero.HasValue) && (orcamento.Numero.Value != 0) && (!orcamento.PreencheuFreteLiberado))
                {
                    orcamento.PreencheuFreteLiberado = true;
                    orcamento.FreteLiberado = totaisOrcamento.ValorFrete;
                }
                // Receives the freshly deserialized totals directly, not only the partly updated
                // quote.
                CalcularTotaisSolicitadosTotaisPendentes(orcamento, totaisOrcamento);
                orcamento.ValorIPI = totaisOrcamento.ValorIPI;
                orcamento.SubTotal = totaisOrcamento.SubTotal;
                orcamento.ValorTotal = totaisOrcamento.ValorTotal;
                orcamento.ValorDespesasInclusas = totaisOrcamento.ValorDespesasInclusas;
                orcamento.ValorDesconto = totaisOrcamento.ValorDesconto;
                orcamento.PercentualDesconto = totaisOrcamento.PercentualDesconto;
                orcamento.DescontoAcumulado = totaisOrcamento.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totaisOrcamento.PercentualDescontoAcumulado;
                orcamento.ValorAcrescimoFinanceiro = totaisOrcamento.ValorAcrescimoFinanceiro;
                orcamento.ValorSeguroEntrega = totaisOrcamento.ValorSeguroEntrega;
                orcamento.PercentualSeguroEntrega = totaisOrcamento.PercentualSeguroEntrega;
                orcamento.ValorSubstituicao = totaisOrcamento.ValorSubstituicao;
                orcamento.TipoDocumentoBloqueadoParaCliente = totaisOrcamento.TipoDocumentoBloqueadoParaCliente;
                orcamento.ValorDescontoIcms = totaisOrcamento.ValorDescontoIcms;
                orcamento.ValorTotalMercadoriasNacionais = totaisOrcamento.ValorTotalMercadoriasNacionais;
                orcamento.ValorTotalMercadoriasImportadas = totaisOrcamento.ValorTotalMercadoriasImportadas;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totaisOrcamento.ValorDescontoSobreMercadoriasImportadas;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totaisOrcamento.ValorDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totaisOrcamento.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais = totaisOrcamento.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.TipoTratamentoDesconto = totaisOrcamento.TipoTratamentoDesconto;
            }
        }

        /// <summary>
        /// Sets the buy-whole-quantity flag on the remote item as 1 or 0. For items whose
        /// ObterEncomenda result is not 1, it may also change the order mode. The local flag is
        /// updated only after totals are refreshed.
        /// </summary>
        public void DefinirAdquirirQuantidadeTotalItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, bool adquirirQuantidadeTotal)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                     .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                     .Is();

                contexto
                    .SetProperty(itemFenix, "nComprarTotal", adquirirQuantidadeTotal ? 1 : 0)
                    .IsMayBeInvalid();

                // The order mode is left alone when the item already reports 1.
                if (contexto.CallInstanceMethod<int>(itemFenix, "ObterEncomenda").Is() != 1)
                {
                    // When the TRATAR_VENDAS_SOB_ENCOMENDA parameter is anything other than "1",
                    // the item is switched to mode 2. When it is "1", the item keeps its current
                    // mode.
                    if (DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("TRATAR_VENDAS_SOB_ENCOMENDA") != "1")
                    {
                        contexto
                            .CallInstanceMethod(itemFenix, "DefinirEncomenda", new object[] { 2 })
                            .IsMayBeInvalid();
                    }
                }

                AtualizarTotaisOrcamento(orcamento);

                itemOrcamento.AdquirirQuantidadeTotal = adquirirQuantidadeTotal;
            }
        }

        /// <summary>
        /// A null rate is sent as 0.0. The rate and the IPI value are then read back from the
        /// remote item, so the local item holds what the remote side stored and computed rather
        /// than the input.
        /// </summary>
        public void DefinirAliquotaIPIItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, double? aliquota)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                    .SetProperty(itemFenix, "nAliquotaIPI", aliquota.GetValueOrDefault())
                    .IsMayBeInvalid();

                // Reading back instead of assigning the argument keeps the local rate equal to the
                // remote one even if the remote side adjusts it.
                itemOrcamento.AliquotaIPI = contexto
                    .GetProperty<double>(itemFenix, "nAliquotaIPI")
                    .Is();

                itemOrcamento.ValorIPI = contexto
                    .GetProperty<double>(itemFenix, "nValorIPI")
                    .Is();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Links the quote's current client to an authorized buyer, either by password or by an
        /// explicit code, and then always sets the observation. A client must be chosen first.
        /// </summary>
        public void DefinirAutorizado(Domain orcamento, DefinirAutorizadoEntradaContract definirAutorizado)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                // Client codes of 7 or lower are treated as no client. The exception is thrown
                // before any remote call is made.
                if (orcamento.Cliente.Codigo <= 7)
                {
                    throw new DomainLayerException("Selecione o cliente antes de definir o Autorizado");
                }

                // The client is set on the authorized-buyer object before authorizing, because the
                // authorization below is made for that client.
                contexto
                    .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirCliente", new object[] { orcamento.Cliente.Codigo }, "oClienteAutorizado")
                    .Is();

                // A non-empty password takes precedence. In that case CodigoAutorizado is ignored.
                if (!string.IsNullOrEmpty(definirAutorizado.Senha))
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "Autorizar", new object[] { definirAutorizado.Senha }, "oClienteAutorizado")
                        .Is();
                }
                else
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirAutorizado", new object[] { definirAutorizado.CodigoAutorizado }, "oClienteAutorizado")
                        .Is();
                }


                // The observation is sent in both branches, including when it is null or empty.
                contexto
                    .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirObservacao", new object[] { definirAutorizado.Observacao }, "oClienteAutorizado")
                    .Is();
            }
        }

        /// <summary>
        /// Codes above 7 set the grace period on the payment-plan control. A null or lower code
        /// clears it. Totals are not refreshed here.
        /// </summary>
        public void DefinirCarenciaPlanoPagamento(Domain orcamento, int? codigoCarencia)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                if (codigoCarencia.HasValue && codigoCarencia.Value > 7)
                {
                    // The nullable code itself is placed in the argument array, and it is non-null
                    // on this path because of the check above.
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { codigoCarencia }, "oParcelamento.oControlePlanodePagamento.oCarenciaParcela")
                        .Is();
                }
                else
                {
                    contexto
                        .CallInstanceMethod(orcamento.DynamicInstanceClass, "LimparPropriedades", new object[] {}, "oParcelamento.oControlePlanodePagamento.oCarenciaParcela")
                        .Is();
                }
            }
        }

        /// <summary>
        /// Sets the scheduled delivery date on the remote item, or clears it through LimparData
        /// when null. Both the scheduled and the forecast dates are then read back, so the local
        /// item mirrors whatever the remote item now holds for each.
        /// </summary>
        public void DefinirDataMarcadaEntregaItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, DateTime? dataMarcadaEntrega)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                if (dataMarcadaEntrega.HasValue)
                {
                    contexto
                        .SetProperty(itemFenix, "dEntregaMarcada", dataMarcadaEntrega.Value)

                        .IsMayBeInvalid();
                }
                else
                {
                    // LimparData takes the property name to clear, so the remote item clears that
                    // property itself.
                    contexto
                        .CallInstanceMethod(itemFenix, "LimparData", new object[] { "dEntregaMarcada" })
                        .IsMayBeInvalid();
                }

                itemOrcamento.DataMarcadaEntrega = contexto
                    .GetProperty<DateTime?>(itemFenix, "dEntregaMarcada")
                    .Is();

                // The forecast date is refreshed as well, so the local item mirrors whatever
                // forecast the remote item holds after the scheduled date changed.
                itemOrcamento.DataPrevisaoEntrega = contexto
                    .GetProperty<DateTime?>(itemFenix, "dPrevisaoEntrega")
                    .Is();
            }
        }

        /// <summary>
        /// Same set-or-clear pattern as the scheduled date, but only the forecast date is read
        /// back. Totals are not refreshed.
        /// </summary>
        public void DefinirDataPrevisaoEntregaItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, DateTime? dataPrevisaoEntrega)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                if (dataPrevisaoEntrega.HasValue)
                {
                    contexto
                        .SetProperty(itemFenix, "dPrevisaoEntrega", dataPrevisaoEntrega.Value)
                        .IsMayBeInvalid();
                }
                else
                {
                    contexto
                        .CallInstanceMethod(itemFenix, "LimparData", new object[] { "dPrevisaoEntrega" })
                        .IsMayBeInvalid();
                }

                itemOrcamento.DataPrevisaoEntrega = contexto
                    .GetProperty<DateTime?>(itemFenix, "dPrevisaoEntrega")
                    .Is();
            }
        }

        /// <summary>
        /// Sets a new product description on the remote item's product. Neither the local item nor
        /// the totals are updated here.
        /// </summary>
        public void DefinirDescricaoProdutoForaEstoqueItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, string descricao)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                    .CallInstanceMethod(itemFenix, "DefinirNovaDescricao", new object[] { descricao }, "oProduto")
                    .IsMayBeInvalid();
            }
        }

        /// <summary>
        /// Sets a temporary description on the remote product and then assigns the same text to the
        /// local item, without reading it back.
        /// </summary>
        public void DefinirDescricaoProdutoItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, string descricao)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                    .CallInstanceMethod(itemFenix, "DefinirDescricaoTemporaria", new object[] { descricao }, "oProduto")
                    .IsMayBeInvalid();

                itemOrcamento.DescricaoProduto = descricao;
            }
        }

        /// <summary>
        /// Included expenses are set on the quote itself (no path argument), and the totals are
        /// then refreshed to pick up the effect.
        /// </summary>
        public void DefinirDespesasInclusas(Domain orcamento, double valorDespesasInclusas)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                contexto
                    .SetProperty(orcamento.DynamicInstanceClass, "nValorDespesasInclusas", valorDespesasInclusas)
                    .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Sets whether this item takes a share of the other expenses, then refreshes the quote
        /// totals.
        /// </summary>
        public void DefinirDespesasInclusasItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, bool despesasInclusas)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                   .SetProperty(itemFenix, "lRatearOutrasDespesas", despesasInclusas)
                   .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Passes the selected offer value to the remote item unchanged, then refreshes totals.
        /// </summary>
        public void DefinirOfertaSeletiva(Domain orcamento, ItemOrcamento itemOrcamento, int ofertaSelecionada)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                    .CallInstanceMethod(itemFenix, "DefinirFlagOferta", new object[] { ofertaSelecionada })
                    .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }


        /// <summary>
        /// A null code is sent as 0. Afterwards the whole installment structure is reloaded from
        /// the repository instead of refreshing totals, so the local Parcelamento is replaced.
        /// </summary>
        public void DefinirDocumentoEntrada(Domain orcamento, int? codigoDocumentoEntrada)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                contexto
                    .CallInstanceMethod(orcamento.DynamicInstanceClass, "DefinirValor", new object[] { codigoDocumentoEntrada.GetValueOrDefault() }, "oParcelamento.oControlePlanodePagamento.oTipoDeDocumentoEntrada")
                    .Is();

                orcamento.Parcelamento = DomainBase<Domain, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
        }

        /// <summary>
        /// The boolean is sent as 1 or 0, and totals are refreshed afterwards.
        /// </summary>
        public void DefinirEntregaPosteriorItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, bool entregaPosterior)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                   .CallInstanceMethod(itemFenix, "DefinirEntregaPosterior", new object[] { entregaPosterior ? 1 : 0 })
                   .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Passes the branch code string as given, including null, then refreshes totals.
        /// </summary>
        public void DefinirFilialRetiradaItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, string codigoFilialRetirada)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                   .CallInstanceMethod(itemFenix, "DefinirFilialRetirada", new object[] { codigoFilialRetirada })
                   .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        /// <summary>
        /// Same flow as DefinirFilialRetiradaItemOrcamento, but for the transfer branch.
        /// </summary>
        public void DefinirFilialTransferenciaItemOrcamento(Domain orcamento, ItemOrcamento itemOrcamento, string codigoFilialTransferencia)
        {
            using (var contexto = InvokeContext2.GetForCurrentUser())
            {
                var itemFenix = contexto
                    .CallInstanceMethod<Guid>(orcamento.DynamicInstanceClass, "ObterPorId", new object[] { itemOrcamento.Identificador }, "oItens")
                    .Is();

                contexto
                   .CallInstanceMethod(itemFenix, "DefinirFilialTransferencia", new object[] { codigoFilialTransferencia })
                   .IsMayBeInvalid();

                AtualizarTotaisOrcamento(orcamento);
            }
        }



        #endregion
    }
}
