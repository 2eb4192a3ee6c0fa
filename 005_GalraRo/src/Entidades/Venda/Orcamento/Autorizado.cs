/*
 * Holds the code, CPF or CNPJ, name and note of an authorized person; JSON maps Codigo to "oid"
 * and Nome to "nome", while CpfCnpj and Observacao bind by their own names.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class Autorizado : DomainBaseNoRules<Autorizado, IAutorizadoRepository>
    {
        [JsonProperty(PropertyName = "oid")]
        public int Codigo { get; set; }
        public string CpfCnpj { get; set; }
        [JsonProperty(PropertyName = "nome")]
        public string Nome { get; set; }
        public string Observacao { get; set; }
    }
}
