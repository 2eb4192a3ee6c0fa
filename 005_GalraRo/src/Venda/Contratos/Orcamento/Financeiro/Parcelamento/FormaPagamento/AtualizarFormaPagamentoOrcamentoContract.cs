namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento
{
    /// <summary>
    /// The quote after its payment form changed: items, totals and the new instalments.
    /// </summary>
    public class AtualizarFormaPagamentoOrcamentoContract : ParcelasItensTotaisOrcamentoContract
    {
        public int CodigoFormaPagamento { get; set; }
        public int? CodigoTipoDocumento { get; set; }
    }
}
