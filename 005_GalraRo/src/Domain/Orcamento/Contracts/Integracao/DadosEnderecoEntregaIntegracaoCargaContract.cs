/*
 * Delivery address and contact data of a load's customer as flat strings: street, district,
 * number, city, state, postal code, reference, email, phone and mobile.
 */
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class DadosEnderecoEntregaIntegracaoCargaContract
    {
        public string RuaEntregaCliente { get; set; }
        public string BairroEntregaCliente { get; set; }
        public string NumeroEntregaCliente { get; set; }
        public string CidadeEntregaCliente { get; set; }
        public string UFEntregaCliente { get; set; }
        public string CepEntregaCliente { get; set; }
        public string ReferenciaEntregaCliente { get; set; }
        public string EmailCliente { get; set; }
        public string TelefoneCliente { get; set; }
        public string CelularCliente { get; set; }
        /// <summary>
        /// The address id stays internal, because JsonIgnore leaves it out of serialized output.
        /// </summary>
        [JsonIgnore]
        public int OidEnderecoEntrega { get; set; }
    }
}
