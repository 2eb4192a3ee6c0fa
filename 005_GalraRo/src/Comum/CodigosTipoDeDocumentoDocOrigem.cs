/*
 * Numeric codes for the kinds of source document, such as invoices, returns, transfers, credit and
 * debit notes and card transactions.
 */
namespace GalraRo.Comum
{
    public enum CodigosTipoDeDocumentoDocOrigem
    {
        Fatura = 11669,
        NotaFiscal = 11829,
        FechamentoDeCaixa = 19772,
        NFDevolucao = 8022,
        NFTransferencia = 2419,
        NotaDeCredito = 15931,
        NotaDeDebito = 26779,
        NotaFiscalTrade = 16178,
        TransacaoCartao = 36919,
    }

}
