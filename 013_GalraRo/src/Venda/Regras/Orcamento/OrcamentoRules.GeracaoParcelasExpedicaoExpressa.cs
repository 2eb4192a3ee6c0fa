/*
 * Passes installment generation, replacement of item delivery dates and express-dispatch checks
 * for a quote to the dynamic object the quote holds. Each method opens its own InvokeContext on
 * the current Fenix session and closes it when done. Numeric results are read as doubles and count
 * as true only when exactly 1.
 */
using System;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void GerarParcelas(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // A zero payment-method code skips generation entirely, so totals are not recalculated
            // either.
            if (orcamento.CodigoFormaPagamento == 0) return;
            using (InvokeContext inv = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                inv.Call(i => i.GerarParcelas(), i => i.oParcelamento, true, false, null, true);
                inv.ThrowErrorsIfExists();

                // Totals are recalculated only after the installment call and the error check,
                // inside the same context.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void SubstituirDataMarcadaDataPrevisaoEntregaItens(Entidades.Venda.Orcamento.Orcamento orcamento, DateTime? dataMarcadaEntrega)
        {
            using (InvokeContext inv = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The item collection is read first and then passed as the call's target selector.
                dynamic itens = inv.Read(i => i.oItens);

                inv.Call(i => i.SubstituirDataMarcadaDataPrevisaoEntregaItens(dataMarcadaEntrega), i => itens, true, false, null, true);
            }
        }

        public bool ValidarExpedicaoExpressa(Entidades.Venda.Orcamento.Orcamento orcamento, int somenteValidar)
        {
            using (InvokeContext inv = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                double retorno = inv.Read(i => i.ValidarExpedicaoExpressa(somenteValidar));
                // Any value other than exactly 1, such as 0 or 2, yields false.
                return retorno == 1;
            }
        }

        public bool ObterExpedicaoExpressa(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Quotes that are not sales return false without opening a context.
            if (orcamento.TipoOrcamento != TiposOrcamento.Venda) return false;
            using (InvokeContext inv = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                double retorno = inv.Read(i => i.nExpedicaoExpressa);
                return retorno == 1;
            }
        }
    }
}
