/*
 * Source document kinds: payable or receivable, each also with a credit/debit-note variant.
 */
namespace GalraRo.Comum
{
    public enum TipoDeDocDeOrigem
    {
        DocDeOrigemAPagar = 2472,
        DocDeOrigemAReceber = 2473,
        DocDeOrigemAReceber_NotaCreditoDebito = 15933,
        DocDeOrigemAPagar_NotaCreditoDebito = 26785
    }
}
