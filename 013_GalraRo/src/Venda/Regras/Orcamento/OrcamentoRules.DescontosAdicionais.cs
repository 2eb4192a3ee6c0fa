/*
 * Applies changes to a quote (orcamento) to the dynamic object the quote holds. Each method opens
 * its own InvokeContext on the current Fenix session and that object, and disposes it when its
 * using block ends. Some methods only forward a call. Others read values back into the quote
 * entity or its item afterwards. Applying additional discounts runs in a fixed order: set the
 * percentages on the object, copy the resulting discounts back, then recompute the quote totals.
 */
using GalraRo.Integracao.Fenix;
using GalraRo.Venda.Contratos;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Regras.Orcamento
{
    public partial class OrcamentoRules: IOrcamentoRules
    {
        public void DefinirAplicativoCriador(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, int aplicativo)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Forwards the application code unchanged to the dynamic object's own
                // DefinirAplicativoCriador.
                context.Call(i => i.DefinirAplicativoCriador(aplicativo), true, false, null, true);
            }
        }

        public void AplicarDescontosAdicionais(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, double formaPagamento, double freteFob, double faixaVenda, double comOferta, double semOferta)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The percentages are passed in a different order from this method's parameters:
                // with-offer and without-offer come first, then payment method, FOB freight and
                // sales range. The second lambda directs the call to the object's oDesconto
                // member.
                context.Call(i => i.DefinirPercentualDescontoAdicional(comOferta, semOferta, formaPagamento, freteFob, faixaVenda), i => i.oDesconto, true, false, null, true);
                // The discounts are read back only after they are set, so the entity holds the
                // values the object computed, and the totals below are recomputed from them.
                AtualizarDescontosAdicionais(orcamento);
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void AtualizarDescontosAdicionais(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance, true))
            {
                DescontosAdicionaisContract descontosAdicionais = context.Execute<DescontosAdicionaisContract>((o, c) => (string)o.ObterDescontosAdicionais(), true, true);
                // When nothing is returned, the five discount fields on the entity keep their
                // previous values.
                if (descontosAdicionais == null)
                    return;
                orcamento.DescontoMaximoFormaPagamento = descontosAdicionais.DescontoMaximoFormaPagamento;
                orcamento.DescontoFretePorContaDestinatario = descontosAdicionais.DescontoFretePorContaDestinatario;
                orcamento.DescontoPorFaixaValorVenda = descontosAdicionais.DescontoPorFaixaValorVenda;
                orcamento.DescontoAdicionalProdutoComOferta = descontosAdicionais.DescontoAdicionalProdutoComOferta;
                orcamento.DescontoAdicionalProdutoSemOferta = descontosAdicionais.DescontoAdicionalProdutoSemOferta;
            }
        }

        public void DefinirPedidoCompra(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, string pedidoCompra)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic itemOrcamentoDO = new object();
                // Finds the matching item in the object's oItens collection by the entity item's
                // Identificador.
                itemOrcamentoDO = context.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);
                context.CallWithouException(i => i.cPedidoCompraNoCliente = pedidoCompra, i => itemOrcamentoDO);
            }
        }

        public void DefinirBonificaoProdutoItemOrcamento(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento, ItemOrcamento itemOrcamento, double? bonificao)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                dynamic itemOrcamentoDO = new object();
                itemOrcamentoDO = context.Read(i => i.ObterPorId(itemOrcamento.Identificador), i => i.oItens);

                // A null bonus leaves the object's nBonificacao as it is, but the value is still
                // read back below. For example, if the object already holds 5,
                // PercentualBonificacao becomes 5.
                if (bonificao.HasValue)
                    context.CallWithouException(i => i.nBonificacao = bonificao.Value, i => itemOrcamentoDO);
                itemOrcamento.PercentualBonificacao = context.CallWithouException(i => i.nBonificacao, i => itemOrcamentoDO);
                // Totals are recomputed after the item's bonus has been copied onto the entity.
                AtualizarTotaisOrcamento(orcamento);
            }
        }

        public void LiberarOrcamentoAoSair(GalraRo.Entidades.Venda.Orcamento.Orcamento orcamento)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                context.Call(i => i.LiberarOrcamentoAoSair(), true, false, null, true);
            }
        }
    }
}
