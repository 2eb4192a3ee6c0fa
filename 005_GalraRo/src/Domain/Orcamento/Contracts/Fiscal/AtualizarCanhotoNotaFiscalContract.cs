/*
 * Pairs an order number with the link to its invoice stub image.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Fiscal
{
    public class AtualizarCanhotoNotaFiscalContract
    {
        public int NumeroOrdem { get; set; }
        public string LinkImagemCanhoto { get; set; }
    }

}
