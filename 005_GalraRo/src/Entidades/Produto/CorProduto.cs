/*
 * Describes a product colour component read from JSON: a code, two external codes, a name, a type
 * and two flags, with no behaviour of its own.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Produto
{
	public class CorProduto : DomainBaseNoRules<CorProduto, IProdutoRepository>
	{
		[JsonProperty("codcomponente")]
		public virtual string Codigo { get; set; }

        [JsonProperty("codcomponenteexterno")]
        public virtual string CodigoExterno { get; set; }

        [JsonProperty("codcomponenteexterno2")]
        public virtual string CodigoExterno2 { get; set; }

        /// <summary>
        /// Both flags are plain bools, so a missing key leaves them false.
        /// </summary>
        [JsonProperty("exigefundoloc")]
        public virtual bool ExigeFundoLoc { get; set; }

        [JsonProperty("inativo")]
        public virtual bool Inativo { get; set; }

        [JsonProperty("nomecomponente")]
        public virtual string Nome { get; set; }

        [JsonProperty("tipocomponente")]
        public virtual string TipoComponente { get; set; }
    }
}
