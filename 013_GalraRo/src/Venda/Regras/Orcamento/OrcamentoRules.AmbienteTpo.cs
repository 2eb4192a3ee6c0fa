/*
 * Two OrcamentoRules operations write to an orcamento's dynamic instance through an InvokeContext
 * on the current FenixSession: one sets one item's cAmbiente, the other sets oTpo.
 */
using Microsoft.CSharp.RuntimeBinder;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void AtualizarAmbiente(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string ambiente)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                object item = new object();
                // Finds the item in oItens by its Identificador, so the cAmbiente assignment below
                // targets that item rather than the orcamento itself.
                item = context.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens, true);
                itemOrcamento.IdentificadorErro = string.Empty;
                context.CallWithouException(i => i.cAmbiente = ambiente, a => item);
            }
        }

        public void AtualizarTpo(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int oidTpo)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Only oidTpo values above 7 are applied; 7 or less leaves oTpo unchanged and
                // reports nothing.
                if (oidTpo > 7)
                    context.Call(i => i.DefinirValor(oidTpo), a => a.oTpo, true, false, null, true);
            }
        }
    }
}
