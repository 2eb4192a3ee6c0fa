/*
 * Sets discount, accumulated discount, down-payment and freight values on a quote. Each method
 * opens an InvokeContext on the current Fenix session around the quote's DynamicInstance and
 * writes to a sub-object: oDesconto, oParcelamento.oControlePlanodePagamento or oFrete. It then
 * brings the entity up to date, through AtualizarTotaisOrcamento for the discount and freight
 * methods, or by reloading the installment plan for the down payment.
 */
using System.Collections.Generic;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirValorDesconto(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double? valorDesconto)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The current discount is read before the new value is written. If one exists
                // (above 0) and the new value is null or 0, the discount object's properties are
                // cleared first. For example, an existing 50 with a new null clears, then assigns
                // null.
                double valorDoscontoSobreMercadorias = ctx.Read(i => i.nValorDesconto, i => i.oDesconto);
                if ((valorDoscontoSobreMercadorias > 0 && (!valorDesconto.HasValue || valorDesconto.Value == 0)))
                    ctx.Call(i => i.LimparPropriedades(), i => i.oDesconto, true, false, null, true);
                ctx.CallWithouException(i => i.nValorDesconto = valorDesconto, i => i.oDesconto);

                // Totals are fetched only after the assignment, so the percentages and the
                // national/imported split reflect the new value. They are copied onto the entity
                // before AtualizarTotaisOrcamento runs.
                TotaisOrcamentoContract totais = ctx.Execute<TotaisOrcamentoContract>((o, c) => o.ObterTotais(), true, true);

                orcamento.PercentualDesconto = totais.PercentualDesconto;
                orcamento.ValorDesconto = totais.ValorDesconto;
                orcamento.DescontoAcumulado = totais.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais =  totais.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirValorDescontoAcumulado(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double? valorDescontoAcumulado)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Null is written as 0 via GetValueOrDefault. Here the clearing happens after the
                // write, while DefinirValorDesconto clears before it.
                ctx.CallWithouException(i => i.nValorDescontoAcumulado = (double)valorDescontoAcumulado.GetValueOrDefault(), i => i.oDesconto);
                if ((!valorDescontoAcumulado.HasValue || valorDescontoAcumulado.Value == 0))
                    ctx.Call(i => i.LimparPropriedades(), i => i.oDesconto, true, false, null, true);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirValorEntradaPlanoPagamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double? valorEntrada)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // A null down payment is stored as 0 on the payment plan control.
                ctx.Call(i => i.nValorParcelaEntrada = valorEntrada.GetValueOrDefault(), i => i.oParcelamento.oControlePlanodePagamento, true, false, null, true);

                // Instead of recalculating totals, Parcelamento is replaced with the installment
                // plan the repository returns for this quote.
                orcamento.Parcelamento = DomainBase<GalraRo.Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
        }

        public void DefinirValorFrete(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double valorFrete)
        {
            using (InvokeContext ctx = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The freight value cannot be null here, so it is passed straight to DefinirValor
                // on the freight object before totals are refreshed.
                ctx.CallWithouException((i => i.DefinirValor(valorFrete)), i => i.oFrete);

                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
