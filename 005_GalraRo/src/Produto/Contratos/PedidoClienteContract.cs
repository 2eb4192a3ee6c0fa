using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Customer order line shown for a product. The dates are strings, so any formatting is decided
    /// before they reach this contract.
    /// </summary>
    public class PedidoClienteContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// /// Código na Tabela PedidoClienteContract
        /// </summary>
        public int CodigoCliente { get; set; }
        /// <summary>
        /// /// DataPedido na Tabela PedidoClienteContract
        /// </summary>
        public string DataPedido { get; set; }
        /// <summary>
        /// /// DataPrevisaoEntrega na Tabela PedidoClienteContract
        /// </summary>
        public string DataPrevisaoEntrega { get; set; }
        /// <summary>
        /// /// Código da Filial na Tabela
        /// </summary>
        public string Filial { get; set; }
        /// <summary>
        /// /// Código da Filial na Tabela
        /// </summary>
        public string FilialRetirada { get; set; }
        /// <summary>
        /// //Nome na Tabela PedidoClienteContract
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// /// Código do Pedido na Tabela PedidoClienteContract
        /// </summary>
        public int NumeroPedido { get; set; }
        /// <summary>
        /// /// QuantidadeNaoEntregue na Tabela PedidoClienteContract
        /// </summary>
        public int QuantidadeNaoEntregue { get; set; }
        /// <summary>
        /// //RazaoSocialCliente na Tabela PedidoClienteContract
        /// </summary>
        public string RazaoSocialCliente { get; set; }
        /// <summary>
        /// /// Situacao na Tabela PedidoClienteContract
        /// </summary>
        public string Situacao { get; set; }
        /// <summary>
        /// /// Código do Vendedor na Tabela PedidoClienteContract
        /// </summary>
        public string Vendedor { get; set; }

    }

}
