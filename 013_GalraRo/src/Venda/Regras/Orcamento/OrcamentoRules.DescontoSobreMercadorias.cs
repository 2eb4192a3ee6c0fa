/*
 * Sets one of four merchandise discounts on a budget (national or imported goods, as a value or a
 * percentage) through a Fenix invoke context, then copies the recomputed totals back onto the
 * entity. The flow reads the current discount of the chosen kind, clears the discount object when
 * a positive discount is being removed, writes the new value, asks the context for totals and
 * finally calls AtualizarTotaisOrcamento.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
	using System;
    using GalraRo.Venda.Contratos.Orcamento;

    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        /// <summary>
        /// tipo picks which of the four fields is touched. If tipo matches none of them,
        /// valorDesconto stays 0 and nothing is written, but the totals are still fetched and
        /// copied. A null or 0 valor means the discount is being removed.
        /// </summary>
        public void DefinirDescontoSobreMercadorias(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, Nullable<double> valor, string tipo)
        {
            var ctx = GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true);
            using (var session = new GalraRo.Integracao.Fenix.InvokeContext(ctx, orcamento.DynamicInstance))
            {
                // tipo must not be null, because calling ToString on a null reference throws.
                tipo = tipo.ToString();
                double valorDesconto = 0;
                if (tipo == "ValorDescontoNacional".ToString()) valorDesconto = session.Read(i => i.nValorDescontoSobreMercadoriasNacionais,i => i.oDesconto);
                else if (tipo == "ValorDescontoImportado".ToString()) valorDesconto = session.Read(i => i.nValorDescontoSobreMercadoriasImportadas, i => i.oDesconto);
                else if (tipo == "PercentualDescontoNacional".ToString()) valorDesconto = session.Read(i => i.nPercentualDescontoSobreMercadoriasNacionais, i => i.oDesconto);
                else if (tipo == "PercentualDescontoImportado".ToString()) valorDesconto = session.Read(i => i.nPercentualDescontoSobreMercadoriasImportadas, i => i.oDesconto);

                // For example, if the national value is currently 50 and valor is null,
                // LimparPropriedades runs on oDesconto first. If the current value is 0, no
                // clearing happens.
                if (valorDesconto > 0 && (valor == null || valor == 0)) session.Call(i => i.LimparPropriedades(), i => i.oDesconto, true, false, null, true);

                // This write comes after the clear, so the cleared discount object then receives
                // the new value, which may be null.
                if (tipo == "ValorDescontoNacional".ToString()) session.CallWithouException(i => i.nValorDescontoSobreMercadoriasNacionais = valor, i => i.oDesconto);
                else if (tipo == "ValorDescontoImportado".ToString()) session.CallWithouException(i => i.nValorDescontoSobreMercadoriasImportadas = valor, i => i.oDesconto);
                else if (tipo == "PercentualDescontoNacional".ToString()) session.CallWithouException(i => i.nPercentualDescontoSobreMercadoriasNacionais = valor, i => i.oDesconto);
                else if (tipo == "PercentualDescontoImportado".ToString()) session.CallWithouException(i => i.nPercentualDescontoSobreMercadoriasImportadas = valor, i => i.oDesconto);

                // The entity fields below are overwritten from these context totals, so they hold
                // what the context derived rather than valor itself.
                var totaisOrcamento = session.Execute<TotaisOrcamentoContract>((o, c) => o.ObterTotais(), true, true);
                orcamento.PercentualDesconto = totaisOrcamento.PercentualDesconto;
                orcamento.ValorDesconto = totaisOrcamento.ValorDesconto;
                orcamento.DescontoAcumulado = totaisOrcamento.DescontoAcumulado;
                orcamento.PercentualDescontoAcumulado = totaisOrcamento.PercentualDescontoAcumulado;
                orcamento.ValorDescontoSobreMercadoriasNacionais = totaisOrcamento.ValorDescontoSobreMercadoriasNacionais;
                orcamento.ValorDescontoSobreMercadoriasImportadas = totaisOrcamento.ValorDescontoSobreMercadoriasImportadas;
                orcamento.PercentualDescontoSobreMercadoriasNacionais = totaisOrcamento.PercentualDescontoSobreMercadoriasNacionais;
                orcamento.PercentualDescontoSobreMercadoriasImportadas = totaisOrcamento.PercentualDescontoSobreMercadoriasImportadas;
                orcamento.TipoTratamentoDesconto = totaisOrcamento.TipoTratamentoDesconto;
                // Runs last, after the entity's discount fields have been made to match the
                // context's totals.
                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
