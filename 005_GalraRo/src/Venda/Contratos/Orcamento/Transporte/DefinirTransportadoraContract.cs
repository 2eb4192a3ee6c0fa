/*
 * Wraps a single TransportadoraOrcamentoContract carrier selection for a quote.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    public class DefinirTransportadoraContract : ContractBase
    {
        public TransportadoraOrcamentoContract Transportadora { get; set; }
    }
}
