/*
 * Carries one supplier purchase order as read from JSON: the supplier, order numbers, dates and
 * the quantity not yet delivered. Unlike the other entities here, its properties are not virtual,
 * and it is typed against the product repository and rules interfaces.
 */
using GalraRo.Repositorios.Produto;
using GalraRo.Regras.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;

namespace GalraRo.Entidades.Fornecedor
{
    public class PedidoFornecedor : DomainBase<PedidoFornecedor, IProdutoRepository, IProdutoRules>
    {
        #region - Propriedades -

        [JsonProperty("codfor")]
        public int CodigoFornecedor { get; set; }

        [JsonProperty("outroorcamento")]
        public int CodigoOutroOrcamento { get; set; }

        [JsonProperty("dtpedido")]
        public DateTime DataPedido { get; set; }

        /// <summary>
        /// This date is nullable so an absent receipt date stays null; DataPedido is a plain
        /// DateTime and keeps DateTime.MinValue when its key is missing.
        /// </summary>
        [JsonProperty("dtprevrec")]
        public DateTime? DataPrevisaoRecebimento { get; set; }
        
        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("numped")]
        public int NumeroPedido { get; set; }

        [JsonProperty("pedidoCompraOrcamento")]
        public int PedidoCompraOrcamento { get; set; }

        [JsonProperty("naoentr")]
        public double QuantidadeNaoEntregue { get; set; }

        #endregion

    }
}
