/*
 * Runs item and installment changes for an orcamento by calling methods on the object held in
 * orcamento.DynamicInstance. Each method opens an InvokeContext on the current FenixSession
 * context and calls a method of either the oItens or the oParcelamento member. Some of them then
 * raise errors held by the context, and some recompute totals afterwards. FinalizaOrcamento takes
 * a different path: it clears user messages and removes the orcamento from the session.
 */
using GalraRo.Entidades.Venda.Orcamento;
using Spring.Core;
using GalraRo.Infrastructure.Data.Integracao.Fenix;
using GalraRo.Core;
using GalraRo.Integracao.Fenix;
using Spring.Data;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {

        public void ExcluirItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento,
                                         GalraRo.Entidades.Venda.Orcamento.ItemOrcamento item)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true),
                                                       orcamento.DynamicInstance))
            {
                // Builds a one-element list string, so identifier 7 becomes "7,".
                // ExcluirItensOrcamento passes a caller-built list to the same RemoverPorListaID
                // method.
                i.Call(l => l.RemoverPorListaID(item.Identificador.ToString() + ","),
                       l => l.oItens);
                // Raises any errors the context holds before totals are recomputed, so a failed
                // removal never reaches AtualizarTotaisOrcamento.
                i.ThrowErrorsIfExists();

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void AlterarTipoEntregaItens(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string itensAlterarIdentificador, string tipoEntrega)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true),
                                                       orcamento.DynamicInstance))
            {
                // This method uses CallWithouException and has no ThrowErrorsIfExists after it, so
                // AtualizarTotaisOrcamento runs whenever this call returns normally.
                i.CallWithouException(l => l.AlterarTipoEntregaPorListaID(itensAlterarIdentificador, tipoEntrega),
                                      l => l.oItens);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void ExcluirItensOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string listaIdentificadoresExcluir)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true),
                                                       orcamento.DynamicInstance))
            {
                // Passes the caller's list unchanged. Unlike ExcluirItemOrcamento, this method
                // does not recompute totals afterwards.
                i.Call(l => l.RemoverPorListaID(listaIdentificadoresExcluir),
                       l => l.oItens);
                i.ThrowErrorsIfExists();
            }
        }

        public void ReordenarItensOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, string listaTuplasIdentificadorEOredemItem)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true),
                                                       orcamento.DynamicInstance))
            {
                i.Call(l => l.ReordenarItensOrcamento(listaTuplasIdentificadorEOredemItem),
                       l => l.oItens);

                i.ThrowErrorsIfExists();
            }
        }

        public void IgualarParcelasPrazo(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Targets oParcelamento, not oItens. No ThrowErrorsIfExists follows, so errors
                // held by the context are not raised here.
                i.Call(
                    psib => psib.IgualarParcelasPrazo(),
                    l => l.oParcelamento);
            }
        }

        public void ExcluirParcela(Entidades.Venda.Orcamento.Orcamento orcamento, int codigo)
        {
            using (InvokeContext i = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The codigo value is passed to RemoverPorID as is. No error check or totals
                // update follows.
                i.Call(
                    psib => psib.RemoverPorID(codigo),
                    l => l.oParcelamento);
            }
        }

        public void FinalizaOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            // Clears the orcamento's user messages before its instance is dropped from the
            // session.
            orcamento.CleanUserMessage();
            FenixContext contexto = FenixSession.GetCurrent(true);
            // Removes the instance registered under IdentificadorOrcamento from the current
            // session context.
            contexto.RemoverInstanciaSessao(orcamento.IdentificadorOrcamento);
            return;
        }
    }
}
