/*
 * Represents one availability option from JSON, with "oid" bound to Codigo and the "selecionado"
 * marker kept as an int.
 */
using Newtonsoft.Json;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto
{
	public class Disponibilidade : DomainBase<Disponibilidade, Repositorios.Produto.IProdutoRepository, IProdutoRules>
	{
		[JsonProperty("oid")]
		public string Codigo { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("selecionado")]
        public int Selecionado { get; set; }
    }
}
