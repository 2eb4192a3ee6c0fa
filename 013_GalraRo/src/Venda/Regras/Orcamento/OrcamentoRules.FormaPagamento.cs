/*
 * Applies a chosen payment form and document type to a budget's underlying dynamic instance, then
 * recomputes the budget's totals. Every change goes through one InvokeContext built from the
 * current Fenix session. It calls members on the instance's oParcelamento object and on that
 * object's oFormaDePagamento and oTipoDeDocumento children.
 */
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {

        /// <summary>
        /// Codes of 7 or below clear the matching child instead of setting it. For example, payment
        /// form code 5 clears oFormaDePagamento and leaves UtilizaPlanoPagamento unchanged.
        /// </summary>
        public void AtualizarFormaPagamentoOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int codigoFormaPagamento, int? codigoTipoDocumento, bool validar = false, int? quantidadeParcelas = null)
        {
            using (InvokeContext invoker = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                if (codigoFormaPagamento > 7)
                {
                    // Plan use is switched off on the instance before the form value is set, and
                    // the entity's flag is set to match below.
                    invoker.Call((dynamic i) => i.lUsarPlanoDePagamento = false, (dynamic i) => i.oParcelamento, true, false, null, true);
                    invoker.Call((dynamic i) => i.DefinirValor(codigoFormaPagamento), (dynamic i) => i.oParcelamento.oFormaDePagamento, true, false, null, true);
                    orcamento.UtilizaPlanoPagamento = false;
                }
                else
                {
                    invoker.Call((dynamic i) => i.LimparPropriedades(), (dynamic i) => i.oParcelamento.oFormaDePagamento, true, false, null, true);
                }

                if (codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                    invoker.Call((dynamic i) => i.DefinirValor(codigoTipoDocumento.Value), (dynamic i) => i.oParcelamento.oTipoDeDocumento, true, false, null, true);
                else
                    invoker.Call((dynamic i) => i.LimparPropriedades(), (dynamic i) => i.oParcelamento.oTipoDeDocumento, true, false, null, true);

                // Installments are set only when not validating and both codes exceed 7. A null
                // count or a count of 1 leaves the instance's count as it was.
                if (!validar && codigoFormaPagamento > 7 && codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                {
                    if (quantidadeParcelas.HasValue && quantidadeParcelas.Value > 1)
                        invoker.Call((dynamic i) => i.DefinirQtdeParcelasCartaoNaImportacao(quantidadeParcelas.Value), (dynamic i) => i.oParcelamento, true, false, null, true);
                }
                // Validation needs the same condition that both codes exceed 7, so a validating
                // call never sets installments.
                if(validar && codigoFormaPagamento > 7 && codigoTipoDocumento.HasValue && codigoTipoDocumento.Value > 7)
                {
                    invoker.Call((dynamic i) => i.Validar(), (dynamic i) => i.oParcelamento, true, false, null, true);
                }

                // Totals are recalculated on every path while the invoke context is still open.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

    }
}
