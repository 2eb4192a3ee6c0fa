/*
 * Carrier record with a code, a name and a carrier type, all kept as strings.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Transporte
{
    using GalraRo.Core;

    public class TransportadoraContract : ContractBase
    {
        public string Codigo { get; set; }

        public string Nome { get; set; }

        public string TipoTransportadora { get; set; }
    }
}
