/*
 * Query filter whose order number and manifest are optional (nullable), with a required status and
 * page size and number.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalPorNotaContract
    {
        public int? NumeroOrdem { get; set; }
        public int? IDRomaneioRoteirizador { get; set; }
        public int OidStatus { get; set; }
        public int TamanhoPagina { get; set; }
        public int NumeroPagina { get; set; }
    }
}
