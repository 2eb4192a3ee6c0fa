namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MuLogEstoqueArmazem"/>
    /// </summary>
    public class MuLogEstoqueArmazemContract
    {    
        /// <summary>
        /// Oid da plataforma que o item esta cadastrado.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Código do Produto no ERP, 0 quando não encontrar correspondência do produto.
        /// </summary>
        public string CodigoProdutoERP { get; set; }

        /// <summary>
        /// Código interno do produto utilizado no ERP para o eCommerce. 0 quando não encontrar correspondência do produto.
        /// </summary>
        public string CodigoInternoERP { get; set; }

        /// <summary>
        /// Id que identifica o produto no Integrador.
        /// </summary>
        public int IdProdutoIntegrador { get; set; }

        /// <summary>
        /// Quantidade Disponível, enviado pelo Integrador.
        /// </summary>
        public decimal QuantidadeDisponivelIntegrada { get; set; }

        /// <summary>
        /// Código do Armazem no Integrador.
        /// </summary>
        public string CodigoArmazemIntegrador { get; set; }

        /// <summary>
        /// Estação do usuário que processou o log.
        /// </summary>
        public string Estacao { get; set; }

        /// <summary>
        /// Id do usuário wms que realizou o processamento.
        /// </summary>
        public string UsuarioWS { get; set; }

        /// <summary>
        /// Quantidade Disponível no ERP.
        /// </summary>
        public decimal QuantidadeDisponivelERP { get; set; }

        /// <summary>
        /// Quantidade Reservada no ERP.
        /// </summary>
        public decimal QuantidadeReservadaERP { get; set; }
    }
}
