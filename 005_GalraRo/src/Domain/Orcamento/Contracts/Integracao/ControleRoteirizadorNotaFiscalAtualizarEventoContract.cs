/*
 * Event update for invoice routing control. The manifest id and order number are nullable, while
 * the event code is required.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalAtualizarEventoContract : GalraRo.Core.ContractBase
    {
        public int? IDRomaneioRoteirizador { get; set; }
        public int? NumeroOrdem { get; set; }
        public int CodigoEventoRoteirizador { get; set; }
        public string DescricaoEventoRoteirizador { get; set; }
    }
}
