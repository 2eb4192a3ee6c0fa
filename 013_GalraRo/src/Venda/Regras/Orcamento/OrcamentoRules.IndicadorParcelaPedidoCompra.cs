/*
 * Writes choices made for a quote (the indicator, the payment-plan installment and the customer
 * purchase-order number) into the quote's dynamic instance. Each write goes through an
 * InvokeContext opened on the current Fenix session. The indicator and installment methods then
 * read the changed part back from the repository into the entity.
 */
namespace GalraRo.Venda.Regras.Orcamento
{
    using GalraRo.Regras.Venda.Orcamento;
    using GalraRo.Repositorios.Venda.Orcamento;
    using GalraRo.Spring.Data;
    using GalraRo.Integracao.Fenix;
    using GalraRo.Venda.Contratos.Orcamento.Cliente;

    public partial class OrcamentoRules : IOrcamentoRules
    {
        public void DefinirIndicador(Entidades.Venda.Orcamento.Orcamento orcamento, IndicadorOrcamentoContract indicador)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // The three indicator setters run in this order on the oIndicador object: code,
                // cash-commission flag, then billing address type.
                context.Call(i => i.DefinirValor(indicador.Codigo), i => i.oIndicador, true, false, null, true);
                context.Call(i => i.DefinirPagarComissaoNoCaixa(indicador.LiberarPagamentoComissaoCaixa), i => i.oIndicador, true, false, null, true);
                // A true flag is sent as "1" and false as "2".
                context.Call(i => i.DefinirTipoEnderecoFaturamento(indicador.EnderecoFaturamentoIndicador ? "1" : "2"), i => i.oIndicador, true, false, null, true);

                // Read back while the context is still open, so the entity holds the repository's
                // view of the indicator just set.
                orcamento.Indicador = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterIndicador(orcamento);
            }
        }

        public void DefinirParcelaPlanoPagamento(Entidades.Venda.Orcamento.Orcamento orcamento, int? codigoParcela)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // A null code clears the installment object's properties instead of setting a
                // value.
                if (codigoParcela.HasValue)
                    context.Call(i => i.DefinirValor(codigoParcela),
                        i => i.oParcelamento.oControlePlanodePagamento.oParcelaPlano, true, false, null, true);
                else
                    context.Call(i => i.LimparPropriedades(),
                        i => i.oParcelamento.oControlePlanodePagamento.oParcelaPlano, true, false, null, true);

                // Reloaded in both branches, so a cleared installment is also reflected on the
                // entity.
                orcamento.Parcelamento = DomainBase<Entidades.Venda.Orcamento.Orcamento, IOrcamentoRepository, IOrcamentoRules>.Repository.ObterParcelamento(orcamento);
            }
        }

        public void DefinirPedidoCompraOrcamento(Entidades.Venda.Orcamento.Orcamento orcamento, string pedidoCompra)
        {
            using (InvokeContext context = new InvokeContext(FenixSession.GetCurrent(true), orcamento.DynamicInstance))
            {
                // Unlike the other methods, no repository reload follows this assignment.
                context.Call(i => i.cNumeroPedidoCompraDoCliente = pedidoCompra, true, false, null, true);
            }
        }
    }
}
