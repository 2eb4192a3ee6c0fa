/*
 * Applies delivery type, billing type and default route changes to a budget's dynamic instance,
 * each through an InvokeContext opened on the current Fenix session. The item methods look the
 * item up by its identifier in oItens, change it on that object, copy any values they need back
 * onto the ItemOrcamento, and then call AtualizarTotaisOrcamento.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using Spring.Context;

namespace GalraRo.Venda.Regras.Orcamento
{
    /// <summary>
    /// Regras de Venda Orçamentos
    /// </summary>
    public partial class OrcamentoRules : IOrcamentoRules
    {

        #region Membros de IOrcamentoRules

        /// <summary>
        /// Define o tipo de entrega para o item do orçamento.
        /// </summary>
        public string DefinirTipoEntregaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoTipoEntrega)
        {
            using (var fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                string tipoEntrega = codigoTipoEntrega;

                // The item is fetched once and passed as the target of every following call, so
                // all reads and writes hit the same object.
                object item = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                fenix.CallWithouException(i => i.cTipoEntrega = codigoTipoEntrega, i => item);

                // These are read after the assignment, so they reflect whatever the item holds
                // once the new type is set.
                itemOrcamento.DataMarcadaEntrega = fenix.Read(i => i.dEntregaMarcada, i => item);
                itemOrcamento.DataPrevisaoEntrega = fenix.Read(i => i.dPrevisaoEntrega, i => item);
                itemOrcamento.VendaSobEncomenda = fenix.Read(i => i.ObterEncomenda() > 0, i => item);

                AtualizarTotaisOrcamento(orcamento);

                // The value read back from the item is returned, not the argument, so the caller
                // gets what the item actually kept.
                tipoEntrega = fenix.Read(i => i.cTipoEntrega, i => item);

                return tipoEntrega;
            }
        }

        /// <summary>
        /// Define o tipo de faturamento para o item do orçamento.
        /// </summary>
        public void DefinirTipoFaturamentoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, TiposFaturamentoItemOrcamento? tipoFaturamento)
        {
            using (var fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object item = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // A null billing type is sent as 1; any other value is sent as its ToInt32 result.
                fenix.CallWithouException(i => i.DefinirTipoFaturamento(tipoFaturamento?.ToInt32() ?? 1), i => item);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirRoteiroPadrao(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string codigoRoteiroPadrao)
        {
            using (var fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The target is the budget's oEndereco, not an item, and totals are not
                // recalculated here.
                fenix.Call(i => i.cRoteiroDefault = codigoRoteiroPadrao, i => i.oEndereco, true, false, null, true);
            }
        }

        #endregion

    }
}
