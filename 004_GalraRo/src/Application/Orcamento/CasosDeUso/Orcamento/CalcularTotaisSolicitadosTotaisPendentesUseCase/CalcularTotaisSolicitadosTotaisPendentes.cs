/*
 * Computes a budget's requested total and pending total and writes them onto the budget entity,
 * only when it has items and the EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO parameter reads "S". Each
 * item adds its requested price plus its IPI and substitution tax prorated to the requested
 * quantity. The budget-level discounts and charges from the supplied totals are then applied.
 * Items with a pending quantity feed the pending total only while ACEITAR_PRODUTO_SEM_ESTOQUE
 * reads "S". The same budget instance comes back in the output, and any exception becomes an
 * ErroDesconhecido result instead of propagating.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;
using NHibernate;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase
{
    public class CalcularTotaisSolicitadosTotaisPendentes : ICalcularTotaisSolicitadosTotaisPendentes
    {

        public ResultadoOperacao<CalcularTotaisSolicitadosTotaisPendentesOutput> Executar(

            CalcularTotaisSolicitadosTotaisPendentesInput input
            , IObterParametro obterParametro
            , ISession session
        )
        {
            try
            {
                var orcamento = input.Orcamento;
                var totais = input.Totais;

                // When either condition fails, the budget passes through untouched and its stored
                // totals keep whatever values they already had.
                if (orcamento.PossuiItens() && obterParametro.Obter("EXIBIR_QUANTIDADE_PENDENTE_ORCAMENTO", session).ResultadoSeguro(true, true).Valor == "S")
                {
                    double valorTotalSolicitado = 0;
                    double valorTotalPendente = 0;
                    bool aceitarSemEstoque = false;

                    foreach (var item in orcamento.ItensOrcamento_(false))
                    {
                        valorTotalSolicitado += item.PrecoSolTotal;
                        // Prorates IPI to the requested quantity, truncating to cents before and
                        // after; e.g. ValorIPI 10.005, Quantidade 3, QuantidadeSolicitada 2:
                        // trunc(1000.5)=1000, /3/100=3.33333, *2*100=666.667, truncated to 666,
                        // /100 gives 6.66.
                        valorTotalSolicitado += Math.Truncate(Math.Truncate(item.ValorIPI * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;
                        valorTotalSolicitado += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 100) / item.Quantidade / 100 * item.QuantidadeSolicitada * 100) / 100;

                        // The parameter is read again for every item that has a pending quantity,
                        // not once per call.
                        if (item.QuantidadePendente > 0 && obterParametro.Obter("ACEITAR_PRODUTO_SEM_ESTOQUE", session).ResultadoSeguro(true, true).Valor == "S")
                        {
                            valorTotalPendente += item.PrecoPendenciaTotal;
                            // Pending taxes truncate to three decimals and spread the tax over the
                            // pending quantity rather than the requested one.
                            valorTotalPendente += Math.Truncate(Math.Truncate(item.ValorIPI * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;
                            valorTotalPendente += Math.Truncate(Math.Truncate(item.ValorSubstituicao * 1000) / item.Quantidade / 1000 * item.QuantidadePendente * 1000) / 1000;
                            // Marks that at least one item went into the pending total, so the
                            // financial surcharge is added once below.
                            aceitarSemEstoque = true;
                        }
                    }
                    // Discounts are subtracted and freight, included expenses, delivery insurance
                    // and financial surcharge are added to the requested total only.
                    valorTotalSolicitado = valorTotalSolicitado - totais.ValorDesconto - totais.ValorDescontoSobreMercadoriasImportadas - totais.ValorDescontoSobreMercadoriasNacionais + totais.ValorFrete + totais.ValorDespesasInclusas + totais.ValorSeguroEntrega + totais.ValorAcrescimoFinanceiro;

                    // The pending total receives only the financial surcharge, and only if some
                    // item contributed to it.
                    if (aceitarSemEstoque)
                        valorTotalPendente += totais.ValorAcrescimoFinanceiro;

                    orcamento.ValorTotalSolicitado = valorTotalSolicitado;
                    orcamento.ValorTotalPendente = valorTotalPendente;
                }

                return ResultadoOperacao<CalcularTotaisSolicitadosTotaisPendentesOutput>.Sucesso(new CalcularTotaisSolicitadosTotaisPendentesOutput
                {
                    Orcamento = orcamento
                });
            }
            catch (Exception ex)
            {
                return ResultadoOperacao<CalcularTotaisSolicitadosTotaisPendentesOutput>.ErroDesconhecido(ex);
            }

        }
    }

    /// <summary>
    /// Carries the budget to update and the totals whose discounts and charges are applied to the
    /// requested total.
    /// </summary>
    public class CalcularTotaisSolicitadosTotaisPendentesInput
    {
        public GalraRo.Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }

        public TotaisOrcamentoContract Totais { get; set; }
    }

    public class CalcularTotaisSolicitadosTotaisPendentesOutput
    {

        public GalraRo.Entidades.Venda.Orcamento.Orcamento Orcamento { get; set; }
    }
}
