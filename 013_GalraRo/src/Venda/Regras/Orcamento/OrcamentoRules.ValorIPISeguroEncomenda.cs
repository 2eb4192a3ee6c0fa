/*
 * Each of the three budget operations follows the same steps. It opens an InvokeContext over the
 * budget's dynamic instance in the current Fenix session and writes one value to the instance or
 * to one of its items. It then reads back what the instance holds and recalculates the budget
 * totals. The item methods first find the item by its Identificador inside oItens.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : GalraRo.Regras.Venda.Orcamento.IOrcamentoRules
    {
        public void DefinirValorIPIItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, double valor)
        {
            using (GalraRo.Integracao.Fenix.InvokeContext ctx = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic DynamicObject = new System.Object();
                DynamicObject = ctx.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);
                ctx.CallWithouException(i => i.nValorIPI = valor, i => DynamicObject);
                // The rate and the IPI value are read back after the write, so the local item
                // reflects what the dynamic instance keeps rather than the argument as passed.
                itemOrcamento.AliquotaIPI = (double)ctx.Read(i => i.nAliquotaIPI, i => DynamicObject);
                itemOrcamento.ValorIPI = (double)ctx.Read(i => i.nValorIPI, i => DynamicObject);
                // Totals are recomputed only after the item fields are refreshed.
                AtualizarTotaisOrcamento(orcamento);
            }
        }
        
        public void DefinirValorSeguroEntrega(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, System.Nullable<double> valorSeguroEntrega)
        {
            using (GalraRo.Integracao.Fenix.InvokeContext ctx = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // A null insurance value is written as 0.
                ctx.Call(i => i.nValorSeguro = (valorSeguroEntrega.HasValue ? valorSeguroEntrega.Value : 0), true, false, null, true);
                AtualizarTotaisOrcamento(orcamento);
            }
        }
        
        public void DefinirVendaSobEncomendaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, GalraRo.Entidades.Venda.Orcamento.ItemOrcamento itemOrcamento, bool vendaSobEncomenda)
        {
            using (GalraRo.Integracao.Fenix.InvokeContext ctx = new GalraRo.Integracao.Fenix.InvokeContext(GalraRo.Integracao.Fenix.FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic DynamicObject = new System.Object();
                DynamicObject = ctx.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);
                // The flag goes over as 1 or 0.
                ctx.CallWithouException(i => i.DefinirEncomenda(vendaSobEncomenda ? 1 : 0), i => DynamicObject);
                // The flag is read back by comparing ObterEncomenda to 1, so any other returned
                // value becomes false.
                itemOrcamento.VendaSobEncomenda = (bool) ctx.Call(i => ((i.ObterEncomenda()) == 1), i => DynamicObject, true, false, null, true);
                AtualizarTotaisOrcamento(orcamento);
            }
        }
    }
}
