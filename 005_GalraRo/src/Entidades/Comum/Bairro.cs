/*
 * Holds a code and a name, which Json.NET maps to the JSON keys "oid" and "bairro", on a base
 * bound to IEnderecoRepository.
 */
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using GalraRo.Repositorios.Comum;

namespace GalraRo.Entidades.Comum
{
    public class Bairro : DomainBaseNoRules<Bairro, IEnderecoRepository>
    {

        #region Atributos

        [JsonProperty("oid")]
        public int Codigo { get; set; }
        [JsonProperty("bairro")]
        public string Nome { get; set; }

        #endregion
    }
}
