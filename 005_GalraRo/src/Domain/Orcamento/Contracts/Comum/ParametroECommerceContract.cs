namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="ParametroECommerce"/>
    /// </summary>
    public class ParametroECommerceContract
    {
        /// <summary>
        /// Oid da Plataforma.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Nome Interno do Parâmetro.
        /// </summary>
        public string NomeInternoParametro { get; set; }

        /// <summary>
        /// Nome do Parâmetro.
        /// </summary>
        public string NomeParametro { get; set; }

        /// <summary>
        /// Id Identificador do Parâmetro.
        /// </summary>
        public int Id { get; set; }
    }
}
