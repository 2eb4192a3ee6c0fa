/*
 * Each public method opens an InvokeContext on the current FenixSession and the budget's
 * DynamicInstance, changes one item or the freight of the budget, and then calls
 * AtualizarTotaisOrcamento. The three item methods share one pattern: they look up the item by its
 * Identificador and then call a setter on that item. DefinirFreteCarga writes the value and ticket
 * of one load, then reads both back into the caller's FreteContract.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Venda.Contratos.Orcamento.Transporte;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirEntregaPosteriorItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, bool entregaPosterior)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object oRetorno = new object();
                // The item is found through the oItens collection by its Identificador, and the
                // object returned here is the target of the following setter call, so only that
                // item is changed.
                oRetorno = context.Read(
                    i => i.ObterPorId(itemOrcamento.Identificador),
                    oItemOrcamento => oItemOrcamento.oItens);

                context.CallWithouException(
                    i => i.DefinirEntregaPosterior(entregaPosterior ? 1 : 0),
                    i => oRetorno);

                // Totals are recomputed after the change and before the context is disposed.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirFilialRetiradaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoFilialRetirada)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object oRetorno = new object();
                oRetorno = context.Read(
                    i => i.ObterPorId(itemOrcamento.Identificador),
                    oItemOrcamento => oItemOrcamento.oItens);

                // Same lookup-then-set pattern as DefinirEntregaPosteriorItemOrcamento, with the
                // branch code passed as given.
                context.CallWithouException(
                    i => i.DefinirFilialRetirada(codigoFilialRetirada), 
                    i => oRetorno);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirFilialTransferenciaItemOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string codigoFilialTransferencia)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object oRetorno = new object();
                oRetorno = context.Read(
                    i => i.ObterPorId(itemOrcamento.Identificador),
                    oItemOrcamento => oItemOrcamento.oItens);

                // Same pattern again, here setting the transfer branch of the item.
                context.CallWithouException(
                    i => i.DefinirFilialTransferencia(codigoFilialTransferencia), 
                    i => oRetorno);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirFreteCarga(Entidades.Venda.Orcamento.Orcamento orcamento, FreteContract frete)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Both writes target the load named by frete.Carga on the budget's oFrete object,
                // value first and then ticket.
                context.Call(i => i.DefinirValorCarga(frete.Carga, frete.Valor), i => i.oFrete, true, false, null, true);
                context.Call(i => i.DefinirTicketCarga(frete.Carga, frete.Ticket), i => i.oFrete, true, false, null, true);

                // The contract is refreshed from oFrete, so the caller ends up with the stored
                // values rather than the ones it sent.
                frete.Valor = context.Read(i => i.ObterValorCarga(frete.Carga), i => i.oFrete);
                frete.Ticket = context.Read(i => i.ObterTicketCarga(frete.Carga), i => i.oFrete);

                // Totals are recomputed last, so they include the new freight values.
                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
