/*
 * Pairs a budget number with a shipment number.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class OrcamentoCargaIntegracaoContract
    {
        public int NumeroOrcamento { get; set; }
        public int NumeroRemessa { get; set; }
    }
}
