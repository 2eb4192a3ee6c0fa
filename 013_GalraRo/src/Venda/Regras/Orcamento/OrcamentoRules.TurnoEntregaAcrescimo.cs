/*
 * Writes two budget settings onto the budget's dynamic instance within a current session and syncs
 * the local entities afterwards. The delivery shift is set as a one-letter code on the matching
 * item, and the shift and delivery dates are then read back. The financial surcharge is written
 * only when it differs, followed by a totals refresh.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    using GalraRo.Comum;
    using GalraRo.Entidades.Venda.Orcamento;
    using GalraRo.Integracao.Fenix;
    using GalraRo.Regras.Venda.Orcamento;

    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirTurnoEntregaItemOrcamento(Orcamento orcamento, ItemOrcamento itemOrcamento, TurnosEntrega? turnoEntrega)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var loItem = new object();
                // Finds the dynamic item in oItens by the local item's Identificador; every later
                // read and write targets it.
                loItem = context.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // Manha maps to "M", Tarde to "T"; any other value clears the field, like
                // null.
                if (turnoEntrega.HasValue)
                    context.CallWithouException(i => i.cTurnoEntrega = turnoEntrega.GetValueOrDefault() == TurnosEntrega.Manha ? "M" : turnoEntrega == TurnosEntrega.Tarde ? "T" : string.Empty, i => loItem);
                else
                    context.CallWithouException(i => i.cTurnoEntrega = string.Empty, i => loItem);

                // The shift comes from the stored code, not the argument, so a code other than "M"
                // or "T" becomes null.
                itemOrcamento.TurnoEntrega = context.Read(i => i.cTurnoEntrega == "M" ? TurnosEntrega.Manha : i.cTurnoEntrega == "T" ? TurnosEntrega.Tarde : (TurnosEntrega?)null, i => loItem);
                // Dates are read after the shift write, so they reflect the item as it stands
                // then.
                itemOrcamento.DataMarcadaEntrega = context.Read(i => i.dEntregaMarcada, i => loItem);
                itemOrcamento.DataPrevisaoEntrega = context.Read(i => i.dPrevisaoEntrega, i => loItem);
            }
        }

        public void DefinirValorAcrescimoFinanceiro(Orcamento orcamento, double valorAcrescimoFinanceiro)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                var lnValorAcrescimoFinanceiro = context.Read(i => i.nValorAcrescimoFinanceiro);
                // Exact double equality; an unchanged value returns before the write and the
                // totals refresh.
                if (lnValorAcrescimoFinanceiro == valorAcrescimoFinanceiro) return;
                context.Call(i => i.nValorAcrescimoFinanceiro = valorAcrescimoFinanceiro, true, false, null, true);
                // Totals are recalculated only after a new surcharge value was written.
                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
