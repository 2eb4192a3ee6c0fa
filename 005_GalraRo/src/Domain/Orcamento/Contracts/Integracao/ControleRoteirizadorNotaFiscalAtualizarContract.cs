/*
 * Update request holding an order number, an optional router manifest id and a note.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalAtualizarContract : GalraRo.Core.ContractBase
    {
        public int NumeroOrdem { get; set; }
        public int? IDRomaneioRoteirizador { get; set; }
        public string Observacao { get; set; }
    }
}
