/*
 * Pairs a branch code with a double quantity for one deposit entry, read from the JSON keys
 * "filial" and "quantidade".
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Produto.Estoque
{
    public class EstoqueDeposito : DomainBase<EstoqueDeposito, IProdutoRepository, IProdutoRules>
    {
        #region - Propriedades -

        /// <summary>
        /// Informa o codigo da filial
        /// </summary>
        [JsonProperty("filial")]
        public string filial { get; set; }

        [JsonProperty("quantidade")]
        public double Quantidade { get; set; }

        #endregion
    }
}
