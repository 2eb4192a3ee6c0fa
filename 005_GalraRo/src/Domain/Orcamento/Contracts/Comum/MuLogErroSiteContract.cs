namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="MuLogErroSite"/>
    /// </summary>
    public class MuLogErroSiteContract
    {
        /// <summary>
        /// Oid da Plataforma eCommerce.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Nome da entidade na qual falhou.
        /// </summary>
        public string Objeto { get; set; }

        /// <summary>
        /// Código do registro que ocasionou o erro.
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
        /// Descrição do erro.
        /// </summary>
        public string MensagemErro { get; set; }

        /// <summary>
        /// Comando do PL/SQL do erro.
        /// </summary>
        public string ComandoErro { get; set; }

        /// <summary>
        /// A Plataforma em formato Json contendo toda sua configuração.
        /// </summary>
        public string JsonPlataformaIntegracao { get; set; }
    }
}
