/*
 * Refreshes a quote's totals from the remote service and copies them onto the quote entity. The
 * service is reached through an InvokeContext bound to the quote's DynamicInstance, and one
 * ObterTotais call supplies every value. Goods total and freight are copied first, then the
 * released-freight capture runs. Next the requested/pending totals use case gets the quote and the
 * raw totals, and its returned quote takes the remaining fields. Any exception becomes an
 * ErroDesconhecido result.
 */
using GalraRo.Application.Orcamento.CasosDeUso.Orcamento.CalcularTotaisSolicitadosTotaisPendentesUseCase;
using GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase;
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos.Orcamento;
using NHibernate;
using System;

namespace GalraRo.Application.Orcamento.CasosDeUso.Orcamento.AdicionarTotaisOrcamentoUseCase
{
    public class AtualizarTotaisOrcamento : IAtualizarTotaisOrcamento
    {
        public ResultadoOperacao<AtualizarTotaisOrcamentoOutput> Executar(AtualizarTotaisOrcamentoInput input, ICalcularTotaisSolicitadosTotaisPendentes calcularTotaisSolicitadosTotaisPendentes, IObterParametro obterParametro, ISession session)
        {
            try
            {
                Entidades.Venda.Orcamento.Orcamento oOrcamento = input.Orcamento;

                // The context is disposed when the block ends, so every read of wsTotalOrcamento
                // happens inside it.
                using (var wsClient = new InvokeContext(FenixSession.GetCurrent(), oOrcamento.DynamicInstance))
                {
                    TotaisOrcamentoContract wsTotalOrcamento = wsClient.Execute<TotaisOrcamentoContract>(
                    (o, c) => o.ObterTotais(), true);

                    oOrcamento.ValorTotalMercadorias = wsTotalOrcamento.ValorTotalMercadorias;
                    oOrcamento.ValorFrete = wsTotalOrcamento.ValorFrete;

                    // Runs only when the quote has a non-cancelled SituacaoLiberado, a non-null
                    // non-zero Numero, and PreencheuFreteLiberado set to false. Setting the flag
                    // makes this a one-time capture. Example: a first pass with freight 50 stores
                    // FreteLiberado = 50, and a later pass with freight 70 leaves it at 50.
                    if ((oOrcamento.SituacaoLiberado != null && oOrcamento.SituacaoLiberado != Comum.SituacaoVenda.Cancelado
                        && oOrcamento.Numero != null && oOrcamento.Numero != 0) && oOrcamento.PreencheuFreteLiberado == false)
                    {
                        oOrcamento.PreencheuFreteLiberado = true;
                        oOrcamento.FreteLiberado = wsTotalOrcamento.ValorFrete;
                    }

                    // The nested use case sees the goods total, freight and FreteLiberado already
                    // updated, but still sees the older values of the fields copied below. Its
                    // returned quote replaces oOrcamento, so the copies below go onto that object.
                    oOrcamento = calcularTotaisSolicitadosTotaisPendentes.Executar(new CalcularTotaisSolicitadosTotaisPendentesInput()
                    {
                        Orcamento = oOrcamento,
                        Totais = wsTotalOrcamento
                    }, obterParametro, session).ResultadoSeguro().Orcamento;

                    oOrcamento.ValorIPI = wsTotalOrcamento.ValorIPI;
                    oOrcamento.SubTotal = wsTotalOrcamento.SubTotal;
                    oOrcamento.ValorTotal = wsTotalOrcamento.ValorTotal;
                    oOrcamento.ValorDespesasInclusas = wsTotalOrcamento.ValorDespesasInclusas;
                    oOrcamento.ValorDesconto = wsTotalOrcamento.ValorDesconto;
                    oOrcamento.PercentualDesconto = wsTotalOrcamento.PercentualDesconto;
                    oOrcamento.DescontoAcumulado = wsTotalOrcamento.DescontoAcumulado;
                    oOrcamento.PercentualDescontoAcumulado = wsTotalOrcamento.PercentualDescontoAcumulado;
                    oOrcamento.ValorAcrescimoFinanceiro = wsTotalOrcamento.ValorAcrescimoFinanceiro;
                    oOrcamento.ValorSeguroEntrega = wsTotalOrcamento.ValorSeguroEntrega;
                    oOrcamento.PercentualSeguroEntrega = wsTotalOrcamento.PercentualSeguroEntrega;
                    oOrcamento.ValorSubstituicao = wsTotalOrcamento.ValorSubstituicao;
                    oOrcamento.TipoDocumentoBloqueadoParaCliente = wsTotalOrcamento.TipoDocumentoBloqueadoParaCliente;

                    // National and imported splits of goods value and discount, plus how the
                    // discount is treated, all taken as-is from the service.
                    oOrcamento.ValorDescontoIcms = wsTotalOrcamento.ValorDescontoIcms;
                    oOrcamento.ValorTotalMercadoriasNacionais = wsTotalOrcamento.ValorTotalMercadoriasNacionais;
                    oOrcamento.ValorTotalMercadoriasImportadas = wsTotalOrcamento.ValorTotalMercadoriasImportadas;
                    oOrcamento.ValorDescontoSobreMercadoriasImportadas = wsTotalOrcamento.ValorDescontoSobreMercadoriasImportadas;
                    oOrcamento.ValorDescontoSobreMercadoriasNacionais = wsTotalOrcamento.ValorDescontoSobreMercadoriasNacionais;
                    oOrcamento.PercentualDescontoSobreMercadoriasImportadas = wsTotalOrcamento.PercentualDescontoSobreMercadoriasImportadas;
                    oOrcamento.PercentualDescontoSobreMercadoriasNacionais = wsTotalOrcamento.PercentualDescontoSobreMercadoriasNacionais;
                    oOrcamento.TipoTratamentoDesconto = wsTotalOrcamento.TipoTratamentoDesconto;
                }

                // The output carries the entity that was changed in place, not a copy.
                return ResultadoOperacao<AtualizarTotaisOrcamentoOutput>.Sucesso(new AtualizarTotaisOrcamentoOutput()
                {
                    Orcamento = oOrcamento
                });
            }
            catch (Exception erro)
            {
                // A failure in the service call or the nested use case lands here. Fields copied
                // before the failure stay changed on the quote.
                return ResultadoOperacao<AtualizarTotaisOrcamentoOutput>.ErroDesconhecido(erro);
            }
        }
    }
}
