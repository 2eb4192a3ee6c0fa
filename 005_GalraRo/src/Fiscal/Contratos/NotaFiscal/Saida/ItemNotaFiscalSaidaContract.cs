/*
 * Extends the base item with stock quantity and the quantities still undelivered in shipping and
 * future delivery.
 */
namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class ItemNotaFiscalSaidaContract : ItemNotaFiscalContract
    {
        public double QuantidadeEstoque { get; set; }
        public double QuantidadeNaoEntregueExpedicao { get; set; }
        public double QuantidadeNaoEntregueFutura { get; set; }
    }
}
