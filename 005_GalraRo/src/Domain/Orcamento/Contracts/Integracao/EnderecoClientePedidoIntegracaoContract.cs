/*
 * Address for an order, with the same text fields as the invoice address but no code or
 * classifications; only NomeCidade carries a Map path, Cidade.Nome.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class EnderecoClientePedidoIntegracaoContract : ContractBase
    {
        [Map("Cidade.Nome")]
        public string NomeCidade { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Rua { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
    }
}
