/*
 * Carries a product line that is not in stock: code, description, unit price, quantity and unit.
 * Quantidade has no JsonProperty, so Newtonsoft binds it under its own name.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using GalraRo.Core;

using GalraRo.Repositorios.Produto;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalraRo.Entidades.Produto
{
    public class ProdutoForaEstoque : DomainBaseNoRules<ProdutoForaEstoque, IProdutoRepository>
    {
        [JsonProperty("codigo")]
        public string Codigo { get; set; }
        [JsonProperty("descricao")]
        public string Descricao { get; set; }
        [JsonProperty("precounitario")]
        public double PrecoUnitario { get; set; }
        public double Quantidade { get; set; }
        [JsonProperty("unidade")]
        public string Unidade { get; set; }

    }
}
