/*
 * Holds a supplier address with Map attributes that give a source name for each property. Some
 * names are dotted paths through a city object. Id and Oid both map from Codigo.
 */
using Newtonsoft.Json;
using GalraRo.Core.Reflection;


namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class AddressSupplierContract
    {
        [Map("Codigo")]
        public string Id { get; set; }
        [Map("Rua")]
        public string Street { get; set; }
        [Map("Bairro")]
        public string Neighborhood { get; set; }
        [Map("Numero")]
        public string Number { get; set; }
        [Map("Complemento")]
        public string Complement { get; set; }
        [Map("Cep")]
        public string ZipCode { get; set; }
        [Map("Cidade.Estado.Sigla")]
        public string State { get; set; }
        [Map("Cidade.Nome")]
        public string City { get; set; }
        [Map("Cidade.Estado.Pais.Nome")]
        public string Country { get; set; }
        /// <summary>
        /// This second mapping of Codigo into an int is kept out of JSON, so only the string Id is
        /// serialized.
        /// </summary>
        [JsonIgnore]
        [Map("Codigo")]
        public int Oid { get; set; }

    }
}
