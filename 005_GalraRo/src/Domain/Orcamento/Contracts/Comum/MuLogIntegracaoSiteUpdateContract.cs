namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MuLogIntegracaoSite"/>
    /// </summary>
    public class MuLogIntegracaoSiteUpdateContract
    {
        /// <summary>
        /// Id do Log de integração com o site
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Oid da Plataforma eCommerce.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Protocolo do Logistico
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
    }
}
