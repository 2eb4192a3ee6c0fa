namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da <see cref="PedidosNaoEncerradosContract"/>
    /// </summary>
    public class PedidosNaoEncerradosContract
    {
        /// <summary>
        /// Número do Pedido NoSistema
        /// </summary>
        public int NumeroPedido { get; set; }

        /// <summary>
        /// Número do Pedido no Integrador
        /// </summary>
        public string NumeroPedidoECommerce { get; set; }

        /// <summary>
        /// Status do Pedido No integrador
        /// </summary>
        public string StatusECommerce { get; set; }

        /// <summary>
        /// Situação do pedido no sistema
        /// </summary>
        public string SitVen { get; set; }

        /// <summary>
        /// Plataforma de Marketplace
        /// </summary>
        public string MarketPlace { get; set; }

        /// <summary>
        /// Código do Protocolo na Loja
        /// </summary>
        public string IdPedidoECommerce { get; set; }

        /// <summary>
        /// Empresa do pedido
        /// </summary>
        public int OidFilial { get; set; }

        /// <summary>
        /// Quantidade de Itens do pedido
        /// </summary>
        public int Itens { get; set; }

        /// <summary>
        /// Quantidade de Itens Faturados
        /// </summary>
        public int ItensFaturados { get; set; }
    }
}
