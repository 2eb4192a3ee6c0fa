/*
 * Sets a quote item's markup, paint price or quantity through an invocation context on the quote's
 * dynamic instance in the current Fenix session. Each method applies the change to the matching
 * object there, copies the resulting values back onto the ItemOrcamento, then calls
 * AtualizarTotaisOrcamento so the quote totals reflect it, all inside a using block that disposes
 * the context.
 */
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules : IOrcamentoRules
    {

        public void DefinirMarkUpItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double? markUpPretendido)
        {
            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();

                // The item is looked up by the local item's Identificador in the quote's item
                // collection, and later calls target this object.
                item = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // The markup and price read below are read after this recalculation, so they
                // reflect what it produced.
                fenix.CallWithouException(i => i.CalcularPrecoVendaPeloMarkUp(markUpPretendido), i => item);

                itemOrcamento.PercentualMarkUp = fenix.CallWithouException(i => i.nPercentualMarkUpReal, i => item.oMarkUpItem);

                itemOrcamento.PrecoProduto = fenix.CallWithouException(i => i.nPreco, i => item);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirPrecoTintaItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double preco)
        {
            // Items without a paint code are left unchanged, and the totals are not recalculated.
            if (!itemOrcamento.CodigoTinta.HasValue)
                return;

            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                fenix.Call(i => i.InformarPrecoTinta(itemOrcamento.CodigoTinta.Value, preco), i => i.oControleTinta.oItens, true
                    , false, null, true);

                // The stored paint price is read back rather than copied from the argument.
                itemOrcamento.PrecoTinta = fenix.Read(i => i.ObterPrecoTinta(itemOrcamento.CodigoTinta.Value), i => i.oControleTinta.oItens);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void DefinirQuantidadeItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, 
            double quantidade, double? quantidadeSolicitada = null)
        {
            using (InvokeContext fenix = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic item = new object();

                item = fenix.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                fenix.CallWithouException(i => i.nQuantidade = quantidade, i => item);

                // This is true only when ObterEncomenda returns more than zero after the new
                // quantity is set.
                itemOrcamento.VendaSobEncomenda = fenix.CallWithouException(i => i.ObterEncomenda() > 0, i => item);

                AtualizarTotaisOrcamento(orcamento);
            }
        }

    }
}
