/*
 * Customer address for an invoice in the integration: code, city name, district, postal code,
 * street, number, complement and classifications.
 */
using GalraRo.Core.Reflection;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class EnderecoClienteNotaIntegracaoContract
    {
        public int Codigo { get; set; }

        /// <summary>
        /// Map attributes tie these properties to differently named paths: Cidade.Nome, Logradouro
        /// and ClassificacoesNh.
        /// </summary>
        [Map("Cidade.Nome")]
        public string NomeCidade { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }


        [Map("Logradouro")]
        public string Rua { get; set; }

        public string Numero { get; set; }
        public string Complemento { get; set; }

        [Map("ClassificacoesNh")]
        public IList<ClassificacaoEnderecoIntegracaoContract> Classificacoes { get; set; }
    }
}
