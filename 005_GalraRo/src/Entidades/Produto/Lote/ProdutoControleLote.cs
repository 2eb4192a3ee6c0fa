/*
 * Carries one order item that needs batch control: branch, item id, product, item position,
 * quantity ordered and quantity reserved in batches, bound to JSON names and with no behavior.
 */
using GalraRo.Core;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Produto.Lote
{
   public class ProdutoControleLote : ObjectBase
    {
        [JsonProperty("idfilial")]
        public int CodigoFilial { get; set; }
        /// <summary>
        /// The item id binds to JSON "iditem", while the item's position in the order binds to
        /// "item".
        /// </summary>
        [JsonProperty("iditem")]
        public int CodigoObjetoItemOrcamento { get; set; }
        [JsonProperty("idproduto")]
        public int CodigoProduto { get; set; }
        [JsonProperty("produto")]
        public string DescricaoProduto { get; set; }
        [JsonProperty("item")]
        public int IndiceItemOrcamento { get; set; }
        [JsonProperty("qtdepedido")]
        public double QuantidadePedida { get; set; }
        [JsonProperty("qtdereservalote")]
        public double QuantidadeReservada { get; set; }
    }
}
