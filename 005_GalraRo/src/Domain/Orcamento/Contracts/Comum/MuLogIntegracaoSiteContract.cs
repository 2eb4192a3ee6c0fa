namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MuLogIntegracaoSite"/>
    /// </summary>
    public class MuLogIntegracaoSiteContract
    {
        /// <summary>
        /// Oid da Plataforma eCommerce.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Nome da entidade a qual esta relacionado.
        /// </summary>
        public string Objeto { get; set; }

        /// <summary>
        /// Id do registro que a requisição falhou.
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Operação realizada.
        /// </summary>
        public string Operacao { get; set; }

        /// <summary>
        /// Estação do usuário que processou o log..
        /// </summary>
        public string Estacao { get; set; }
    
        /// <summary>
        /// Id do usuário wms que realizou o processamento.
        /// </summary>
        public string UsuarioWS { get; set; }

        /// <summary>
        /// Numero do Protocolo Logístico.
        /// </summary>
        public string Protocolo { get; set; }

        /// <summary>
        /// Status no Protocolo.
        /// </summary>
        public string StatusProtocolo { get; set; }

        /// <summary>
        /// Código do produto no Site.
        /// </summary>
        public string CodigoProdutoIntegrador { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string Observacao { get; set; }
    }
}
