/*
 * Keeps a quote entity in step with its dynamic backing instance, each call opening an
 * InvokeContext on the current FenixSession and disposing it at the end. The two Atualizar flag
 * methods write a recalculation flag onto that instance through Call, passing a second selector
 * that names its oParcelamento member. AtualizarTotaisOrcamento goes the other way: it asks the
 * instance for its totals, copies them onto the entity, records the freight value once per
 * released numbered quote, and, when parameters allow, derives requested and pending totals item
 * by item.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Comum;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;
using System;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        /// <summary>
        /// Writes the recalcular value to lRecalcularParcelas on the dynamic instance; the second
        /// lambda picks oParcelamento, so the write is tied to the parcel schedule rather than the
        /// quote itself.
        /// </summary>
        public void AtualizarRecalcularParcelas(Entidades.Venda.Orcamento.Orcamento orcamento, bool recalcular)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(
                    new Func<dynamic, dynamic>(i => i.lRecalcularParcelas = recalcular),
                    new Func<dynamic, dynamic>(i => i.oParcelamento),
                    true, false, null, true);
            }
        }

        /// <summary>
        /// Same pattern as AtualizarRecalcularParcelas, but the flag written is
        /// lRecalcularVencimentoNoFaturamento.
        /// </summary>
        public void AtualizarRecalcularVencimentoNoFaturamento(Entidades.Venda.Orcamento.Orcamento orcamento, bool recalcular)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(
                    new Func<dynamic, dynamic>(i => i.lRecalcularVencimentoNoFaturamento = recalcular),
                    new Func<dynamic, dynamic>(i => i.oParcelamento),
                    true, false, null, true);
            }
        }

        public void AtualizarTotaisOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The totals come from ObterTotais on the dynamic instance; Execute turns that
                // lambda's string result into a TotaisOrcamentoContract, and every later
                // assignment reads from this one snapshot.
                TotaisOrcamentoContract totais = context.Execute<TotaisOrcamentoContract>(
                    new Func<dynamic, FenixContext, string>((o, c) => o.ObterTotais()), true, true);
                orcamento.ValorTotalMercadorias = totais.ValorTotalMercadorias;
                orcamento.ValorFrete = totais.ValorFrete;

                // Captures freight only once, on a numbered quote that is released with a status
                // other than Cancelado. The PreencheuFreteLiberado flag keeps
                // later recalculations from overwriting FreteLiberado.
                if (orcamento.SituacaoLiberado.HasValue &&
                    orcamento.SituacaoLiberado.Value != GalraRo.Comum.SituacaoVenda.Cancelado &&
                    orcamento.Numero.HasValue && orcamento.Numero.Value != 0 &&
                    !orcamento.PreencheuFreteLiberado)
                {
                    orcamento.PreencheuFreteLiberado = true;
                    orcamento.FreteLiberado = totais.ValorFrete;
                }

                // Runs before the remaining copies, but it reads discounts, freight and surcharges
                // from the totais snapshot, not from the entity, so moving it after them would not
                // change its result.
                CalcularTotaisSolicitadosTotaisPendentes(orcamento, totais);

                orcamento.ValorIPI = totais.ValorIPI;
                orcamento.SubTotal = totais.SubTotal;
                orcamento.ValorTotal = totais.ValorTotal;
                orcamento.ValorDespesasInclusas = totais.ValorDespesasInclusas;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorAcrescimoFinanceiro = totais.ValorAcrescimoFinanceiro;
                orcamento.ValorSeguroEntrega = totais.ValorSeguroEntrega;
                orcamento.PercentualSeguroEntrega = totais.PercentualSeguroEntrega;
                orcamento.ValorSubstituicao = totais.ValorSubstituicao;
                orcamento.TipoDocumentoBloqueadoParaCliente = totais.TipoDocumentoBloqueadoParaCliente;
                orcamento.ValorDescontoIcms = totais.ValorDescontoIcms;
                orcamento.ValorTotalMercadoriasNacionais = totais.ValorTotalMercadoriasNacionais;
                orcamento.ValorTotalMercadoriasImportadas = totais.ValorTotalMercadoriasImportadas;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais = totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;
            }
        }

        private void CalcularTotaisSolicitadosTotaisPendentes(Entidades.Venda.Orcamento.Orcamento orcamento, TotaisOrcamentoContract totais)
        {
            // Runs only when the quote has items and EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO is "S";
            // otherwise ValorTotalSolicitado and ValorTotalPendente keep whatever values they
            // already held.
            if (orcamento.PossuiItens() && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO") == "S")
            {
                double totalSolicitado = 0;
                double totalPendente = 0;
                bool aceitarComPendencia = false;
                foreach (ItemOrcamento item in orcamento.ItensOrcamento_(false))
                {
                    totalSolicitado += item.PrecoSolTotal;
                    // IPI is spread per unit and scaled to the requested quantity, truncating to
                    // cents rather than rounding. Example: ValorIPI 10.00, Quantidade 3,
                    // QuantidadeSolicitada 2 gives 1000 / 3 / 100 = 3.3333, times 2 = 6.6666,
                    // truncated to 6.66.
                    totalSolicitado += Math.Truncate(Math.Truncate(item.ValorIPI * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;
                    // Substitution tax follows the same per-unit, truncated-to-cents calculation
                    // as the IPI line above.
                    totalSolicitado += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;
                    // ACEITAR_PRODUTO_SEM_ESTOQUE is read again for each item that has a pending
                    // quantity; an item with no pending quantity never adds to totalPendente.
                    if (item.QuantidadePendente > 0 && DomainBase<Parametro, IParametroRepository, IParametroRules>.Repository.ObterParametro("ACEITAR_PRODUTO_SEM_ESTOQUE") == "S")
                    {
                        totalPendente += item.PrecoPendenciaTotal;
                        // The pending share truncates to three decimals, unlike the two used for
                        // the requested share, and spreads the tax over QuantidadePendente rather
                        // than QuantidadeSolicitada.
                        totalPendente += Math.Truncate(Math.Truncate(item.ValorIPI * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;
                        totalPendente += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;
                        // Records that at least one item contributed a pending share, which later
                        // decides whether the financial surcharge is added to the pending total.
                        aceitarComPendencia = true;
                    }
                }

                // Quote-level discounts are subtracted and freight, included expenses, delivery
                // insurance and the financial surcharge are added, but only to the requested
                // total.
                totalSolicitado = totalSolicitado - totais.ValorDesconto - totais.ValorDescontoSobreMercadoriasImportadas - totais.ValorDescontoSobreMercadoriasNacionais + totais.ValorFrete + totais.ValorDespesasInclusas + totais.ValorSeguroEntrega + totais.ValorAcrescimoFinanceiro;
                // The pending total receives only the financial surcharge, and only when some item
                // actually had a pending share; it stays 0 when none did.
                if (aceitarComPendencia)
                    totalPendente += totais.ValorAcrescimoFinanceiro;


                orcamento.ValorTotalSolicitado = totalSolicitado;
                orcamento.ValorTotalPendente = totalPendente;
            }
        }
    }
}
