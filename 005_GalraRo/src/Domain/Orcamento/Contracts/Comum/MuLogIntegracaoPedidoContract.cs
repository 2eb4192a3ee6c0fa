using System;

namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MuLogIntegracaoPedido"/>
    /// </summary>
    public class MuLogIntegracaoPedidoContract
    {
        /// <summary>
        /// Numero do Pedido do Integrador.
        /// </summary>
        public string NumeroPedidoIntegrador { get; set; }

        /// <summary>
        /// Numero do Pedido no ERP.
        /// </summary>
        public int NumeroPedidoErp { get; set; }

        /// <summary>
        /// Data da operação.
        /// </summary>
        public DateTime? Data { get; set; }

        /// <summary>
        /// Oid da Plataforma eCommerce.
        /// </summary>
        public int? OidPlataforma { get; set; }

        /// <summary>
        /// Operação realizada.
        /// </summary>
        public string Operacao { get; set; }

        /// <summary>
        /// Status da Operação ap'os o processamento.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Estação do usuário que processou o log..
        /// </summary>
        public string Estacao { get; set; }

        /// <summary>
        /// Id do usuário wms que realizou o processamento.
        /// </summary>
        public string UsuarioWS { get; set; }
    }
}
