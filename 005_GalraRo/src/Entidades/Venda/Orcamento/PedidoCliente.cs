using GalraRo.Regras.Produto;
using GalraRo.Repositorios.Produto;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Encapsula os dados de um Pedido do Cliente que serão gerenciados através do PedidoController
    /// </summary>
    public class PedidoCliente : DomainBase<PedidoCliente, IProdutoRepository, IProdutoRules>
    {
        /// <summary>
        /// Código do cliente
        /// </summary>
        [JsonProperty("codclie")]
        public int CodigoCliente { get; set; }

        /// <summary>
        /// Data que o pedido foi emitido.
        /// </summary>
        [JsonProperty("dtpedido")]
        public string DataPedido { get; set; }

        /// <summary>
        /// Data que o pedido deve ser entregue.
        /// </summary>
        [JsonProperty("dtprevent")]
        public string DataPrevisaoEntrega { get; set; }

        /// <summary>
        /// Apresenta a filial que emitiu a operação.
        /// </summary>
        [JsonProperty("filial")]
        public string Filial { get; set; }

        /// <summary>
        /// Filial de retirada do produto
        /// </summary>
        [JsonProperty("filialretirada")]
        public string FilialRetirada { get; set; }

        /// <summary>
        /// Apresenta o nome do cliente no pedido
        /// </summary>
        [JsonProperty("nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Número do pedido
        /// </summary>
        [JsonProperty("numped")]
        public int NumeroPedido { get; set; }

        /// <summary>
        /// Quantidade que ainda não foi expedida para o cliente.
        /// </summary>
        [JsonProperty("naoentr")]
        public double QuantidadeNaoEntregue { get; set; }

        /// <summary>
        /// Apresenta a Razão Social do Cliente.
        /// </summary>
        [JsonProperty("razaocli")]
        public string RazaoSocialCliente { get; set; }

        /// <summary>
        /// Identifica se o pedido está em produção.
        /// </summary>
        [JsonProperty("sitven")]
        public string Situacao { get; set; }

        /// <summary>
        /// Apresenta os dados do vendedor
        /// </summary>
        [JsonProperty("vendedor")]
        public string Vendedor { get; set; }
    }
}
