using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade TextoTecnico.
    /// </summary>
    public class TextoTecnico : DomainBase<TextoTecnico, IProdutoRepository, IProdutoRules>
    {
        #region Propriedades

        /// <summary>
        /// CodigoProduto.
        /// </summary>
        [JsonProperty(PropertyName = "codpro")]
        public int CodigoProduto { get; set; }

        /// <summary>
        /// Texto01.
        /// </summary>
        [JsonProperty(PropertyName = "texto01")]
        public string Texto01 { get; set; }

        /// <summary>
        /// Texto02.
        /// </summary>
        [JsonProperty(PropertyName = "texto02")]
        public string Texto02 { get; set; }

        /// <summary>
        /// Texto03.
        /// </summary>
        [JsonProperty(PropertyName = "texto03")]
        public string Texto03 { get; set; }

        /// <summary>
        /// Texto04.
        /// </summary>
        [JsonProperty(PropertyName = "texto04")]
        public string Texto04 { get; set; }

        /// <summary>
        /// Texto05.
        /// </summary>
        [JsonProperty(PropertyName = "texto05")]
        public string Texto05 { get; set; }

        /// <summary>
        /// Texto06.
        /// </summary>
        [JsonProperty(PropertyName = "texto06")]
        public string Texto06 { get; set; }

        /// <summary>
        /// Texto07.
        /// </summary>
        [JsonProperty(PropertyName = "texto07")]
        public string Texto07 { get; set; }

        /// <summary>
        /// Texto08.
        /// </summary>
        [JsonProperty(PropertyName = "texto08")]
        public string Texto08 { get; set; }

        /// <summary>
        /// Texto09.
        /// </summary>
        [JsonProperty(PropertyName = "texto09")]
        public string Texto09 { get; set; }

        /// <summary>
        /// Texto10.
        /// </summary>
        [JsonProperty(PropertyName = "texto10")]
        public string Texto10 { get; set; }


        #endregion
    }
}
