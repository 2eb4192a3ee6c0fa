/*
 * Runs quote operations on the remote object behind a quote: each method opens an InvokeContext on
 * the current Fenix session and the quote's dynamic instance, makes a call, raises any reported
 * errors, then refreshes the local item list.
 */
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules:IOrcamentoRules
    {
        private const string OrcamentoVenda = "OrcamentoVenda";
        private const string OrcamentoVendaRest = "OrcamentoVendaRest";
        private const string OrcamentoOutraSaida = "OrcamentoOutraSaida";
        private const string OrcamentoTransferencia = "OrcamentoTransferencia";

        public void AdicionarVariosItem(Entidades.Venda.Orcamento.Orcamento orcamento, string produtos, string ambiente)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The item collection is read before the call and handed to Call through its
                // second lambda.
                var itens = context.Read(u => u.oItens);
                context.Call(u => u.AdicionarVarios(produtos,ambiente), u => itens);
                context.ThrowErrorsIfExists();
            }

            // Reached only when no error was thrown, so a failed call leaves the local list
            // unrefreshed.
            orcamento.AtualizarListaItens();
        }      

        public void TratamentosEspecificosRestAposAdicionarItens(Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(u => u.TratamentosEspecificosRestAposAdicionarItens());
                context.ThrowErrorsIfExists();
            }

            // Refresh happens after the context is disposed, as when adding items.
            orcamento.AtualizarListaItens();
        }
        
    }
}
