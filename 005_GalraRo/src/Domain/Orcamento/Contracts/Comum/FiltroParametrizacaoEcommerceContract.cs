namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="FiltroParametrizacaoEcommerceContract"/>
    /// </summary>
    public class FiltroParametrizacaoEcommerceContract
    {
        /// <summary>
        /// Oid da Plataforma.
        /// </summary>
        public int? OidPlataforma { get; set; }

        /// <summary>
        /// Oid da Filial.
        /// </summary>
        public int? OidFilial { get; set; }

        /// <summary>
        /// Nome Interno do Parâmetro.
        /// </summary>
        public string NomeInternoParametro { get; set; }
    }
}
