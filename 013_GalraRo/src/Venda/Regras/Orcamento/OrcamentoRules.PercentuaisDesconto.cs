/*
 * Applies discount and delivery-insurance percentages to a quote by writing them onto its dynamic
 * instance inside an InvokeContext opened on the current Fenix session. The two discount setters
 * write to the instance with oDesconto passed as the second delegate, then call ObterTotais and
 * copy its discount fields back onto the entity. Every method finishes by calling
 * AtualizarTotaisOrcamento, so the entity's own totals are refreshed after the instance has
 * changed.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Core;
using System.Dynamic;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
	public partial class OrcamentoRules : IOrcamentoRules
    {
		public void DefinirPercentualDesconto(Entidades.Venda.Orcamento.Orcamento orcamento, double? percentualDesconto)
		{
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Clearing runs only when a positive percentage is already stored and the new one
                // is null or zero. For example, a stored 10 with a new null clears the properties
                // first, then assigns null below.
                if (((double)i.Read(delegate (dynamic o) { return o.nPercentualDesconto; }, delegate (dynamic o) { return o.oDesconto; })) > 0 && (percentualDesconto == null || percentualDesconto == 0))
                    i.Call(delegate (dynamic o) { return o.LimparPropriedades(); }, delegate (dynamic o) { return o.oDesconto; });

                i.CallWithouException(delegate (dynamic o) 
                {
                    // The nullable value is assigned as given, so null reaches the instance
                    // unchanged; the accumulated setter maps null to 0 instead.
                    return o.nPercentualDesconto = percentualDesconto;
                }, delegate (dynamic o) { return o.oDesconto; });

				// Totals are read after the write so the entity receives the values the instance
				// computes, not the raw argument.
				TotaisOrcamentoContract totais = i.Execute<TotaisOrcamentoContract>(delegate(dynamic o, FenixContext c){ return o.ObterTotais();});

				orcamento.PercentualDesconto = totais.PercentualDesconto;
				orcamento.ValorDesconto = totais.ValorDesconto;
				orcamento.DescontoAcumulado = totais.DescontoAcumulado;
				orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
				orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
				orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
				orcamento.PercentualDescontoSobreMercadoriasNacionais = totais.PercentualDescontoSobreMercadoriasNacionais;
				orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
				orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;

				// Runs last, after every discount field on the entity has been overwritten from
				// the totals.
				this.AtualizarTotaisOrcamento(orcamento);
            }
		}

		public void DefinirPercentualDescontoAcumulado(Entidades.Venda.Orcamento.Orcamento orcamento, double? percentualDescontoAcumulado)
		{
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                i.CallWithouException(delegate (dynamic o) 
                {
                    // Null is stored as 0 here, so the instance always receives a number.
                    return o.nPercentualDescontoAcumulado = (percentualDescontoAcumulado.HasValue ? percentualDescontoAcumulado.Value : 0d);
                }, delegate (dynamic o) { return o.oDesconto; });

                // Unlike the plain discount setter, the clearing here runs after the write and
                // depends only on the new value being null or zero.
                if (percentualDescontoAcumulado == null || percentualDescontoAcumulado == 0)
                    i.Call(delegate (dynamic o) { return o.LimparPropriedades(); }, delegate (dynamic o) { return o.oDesconto; });

				TotaisOrcamentoContract totais = i.Execute<TotaisOrcamentoContract>(delegate(dynamic o, FenixContext c){ return o.ObterTotais();});

				orcamento.PercentualDesconto = totais.PercentualDesconto;
				orcamento.ValorDesconto = totais.ValorDesconto;
				orcamento.DescontoAcumulado = totais.DescontoAcumulado;
				orcamento.PercentualDescontoAcumulado = totais.PercentualDescontoAcumulado;
				orcamento.ValorDescontoSobreMercadoriasNacionais = totais.ValorDescontoSobreMercadoriasNacionais;
				orcamento.ValorDescontoSobreMercadoriasImportadas = totais.ValorDescontoSobreMercadoriasImportadas;
				orcamento.PercentualDescontoSobreMercadoriasNacionais = totais.PercentualDescontoSobreMercadoriasNacionais;
				orcamento.PercentualDescontoSobreMercadoriasImportadas = totais.PercentualDescontoSobreMercadoriasImportadas;
				orcamento.TipoTratamentoDesconto = totais.TipoTratamentoDesconto;

				this.AtualizarTotaisOrcamento(orcamento);
            }
		}

    	/// <summary>
    	/// Takes a non-nullable percentage and has no clearing step. It also reads no totals back,
    	/// so no discount field on the entity changes.
    	/// </summary>
    	public void DefinirPercentualSeguroEntrega(Entidades.Venda.Orcamento.Orcamento orcamento, double percentualSeguroEntrega)
    	{
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                i.Call(delegate (dynamic o)
                {
                    // The value is set directly on the instance, with no oDesconto delegate.
                    return o.nPercSeguro = percentualSeguroEntrega;
                });

                this.AtualizarTotaisOrcamento(orcamento);
            }
    	}
    }
}
