using GalraRo.Core.Reflection;
namespace GalraRo.Domain.Orcamento.Contracts.Comum
{
    /// <summary>
    /// Contrato da entidade <see cref="ParametrizacaoEcommerce"/>.
    /// </summary>
    public class ParametrizacaoEcommerceContract
    {
        /// <summary>
        /// Stored exactly as received. Normalisation happens only when the value is read.
        /// </summary>
        private string _valor;

        /// <summary>
        /// Oid da Plataforma.
        /// </summary>
        public int OidPlataforma { get; set; }

        /// <summary>
        /// Nome Interno do Parâmetro.
        /// </summary>
        [Map("Parametro.NomeInternoParametro")]
        public string NomeInternoParametro { get; set; }

        /// <summary>
        /// Nome do Parâmetro.
        /// </summary>
        [Map("Parametro.NomeParametro")]
        public string NomeParametro { get; set; }

        /// <summary>
        /// Valor de Configuração.
        /// </summary>
        public string Valor
        {
            // Returns the stored value trimmed and upper-cased, so " sim " reads back as "SIM".
            // Callers can compare parameter values without caring about case or surrounding
            // spaces. Reading it while the field is null returns null.
            get
            {
                return this._valor?.Trim().ToUpper();
            }

            // Stores the raw value unchanged, so trimming and upper-casing are applied again on
            // every read.
            set
            {
                this._valor = value;
            }
        }

        /// <summary>
        /// Oid da Filial.
        /// </summary>
        public int OidFilial { get; set; }

        /// <summary>
        /// Id Identificador do Parâmetro.
        /// </summary>
        public int Id { get; set; }
    }
}
