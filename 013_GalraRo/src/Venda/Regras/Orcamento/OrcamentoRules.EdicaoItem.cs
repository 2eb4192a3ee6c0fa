/*
 * Applies a caller's edits to one quote item by writing each field onto a dynamic item object,
 * looked up by identifier through an InvokeContext bound to the current session and the quote's
 * dynamic instance. The item's error log is cleared first, then quantity, expense flag, optional
 * delivery fields and deferred-delivery flag are written in turn. Afterwards the item's total,
 * quantity, user log and delivery values are read back onto the caller's item, which is returned.
 */
using GalraRo.Comum;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public GalraRo.Entidades.Venda.Orcamento.ItemOrcamento EditarItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento item)
        {
            // The invoker is disposed when this block ends, so every read and call on the dynamic
            // item must stay inside it.
            using (var invoker = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic itemOrcamento = new object();

                itemOrcamento = invoker.Read(i => i.ObterPorId(item.Identificador), i => i.oItens);
                invoker.Call(i => i.LimparLogErro(), i => itemOrcamento, true, false, null, true);

                // Reset to match the cleared log, so only a non-empty LogUsuario read after the
                // edits sets an error again.
                item.IdentificadorErro = string.Empty;

                invoker.Call(i => i.nQuantidade = item.Quantidade, i => itemOrcamento, true, false, null, true);
                
                invoker.Call(i => i.lRatearOutrasDespesas = item.DespesasInclusas, i => itemOrcamento, true, false, null, true);

                // Optional values are written only when present, so a null type or empty date
                // leaves the stored value untouched.
                if (item.TipoEntrega != null)
                    invoker.Call(i => i.cTipoEntrega = item.TipoEntrega.Codigo, i => itemOrcamento, true, false, null, true);

                if (item.DataPrevisaoEntrega.HasValue)
                    invoker.Call(i => i.dPrevisaoEntrega = item.DataPrevisaoEntrega.Value, i => itemOrcamento, true, false, null, true);

                if (item.DataMarcadaEntrega.HasValue)
                    invoker.Call(i => i.dEntregaMarcada = item.DataMarcadaEntrega.Value, i => itemOrcamento, true, false, null, true);

                if (item.TurnoEntrega.HasValue)
                    invoker.Call(i => i.cTurnoEntrega = item.TurnoEntrega.Value == TurnosEntrega.Manha ? "M" : item.TurnoEntrega.Value == TurnosEntrega.Tarde ? "T" : string.Empty, i => itemOrcamento, true, false, null, true);

                // The flag is passed as a number, e.g. true becomes 1.
                invoker.Call(i => i.DefinirEntregaPosterior(item.EntregaPosterior ? 1 : 0), i => itemOrcamento, true, false, null, true);

                // Read only after all writes so the total reflects them; the quote totals are then
                // recalculated.
                item.ValorTotal = invoker.Read(i => itemOrcamento.ObterValorTotal(), i => itemOrcamento);
                AtualizarTotaisOrcamento(orcamento);
                item.Quantidade = itemOrcamento.nQuantidade;
                if (!string.IsNullOrEmpty(itemOrcamento.LogUsuario))
                {
                    item.Quantidade = itemOrcamento.nQuantidade;
                    item.IdentificadorErro = itemOrcamento.LogUsuario;
                }

                item.DataPrevisaoEntrega = invoker.Read(i => i.dPrevisaoEntrega, i => itemOrcamento);
                item.DataMarcadaEntrega = invoker.Read(i => i.dEntregaMarcada, i => itemOrcamento);
                // Any code other than "M" or "T" reads back as a null shift.
                item.TurnoEntrega = invoker.Read(i => i.cTurnoEntrega == "M" ? TurnosEntrega.Manha : i.cTurnoEntrega == "T" ? TurnosEntrega.Tarde : default(TurnosEntrega?), i => itemOrcamento);

                return item;
            }
        }
    }
}
