using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    /// <summary>
    /// Entidade para controlar a parametrização de integração de um determinado integrador. Ex: Parceiro x tem parametrização
    /// para a integração de ordem de impressão
    /// </summary>
    public class ParametrizacaoIntegracaoTerceiros : DomainBaseRepository<ParametrizacaoIntegracaoTerceiros, IParametrizacaoIntegracaoTerceirosRepository>
    {
        #region Propriedades

        /// <summary>
        /// Identificação única
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Código único que identifica quem está integrando
        /// </summary>
        public virtual int OidIntegrador { get; set; }

        /// <summary>
        /// Identificação do parâmetro com o valor seria o Tipo de Dado
        /// Ex: Codigo da Empresa Embarcadora: Inteiro, Parametro Id = 1, Valor = 1
        ///     Codigo da Empresa Embarcadora: String, Parametro Id = 1, Valor = '1'
        /// </summary>
        public virtual int IdParametro { get; set; }

        /// <summary>
        /// Valor a ser integrado
        /// </summary>
        public virtual string Valor { get; set; }

        /// <summary>
        /// The parameter definition for IdParametro. Its Tipo says how Valor, stored as text,
        /// should be read.
        /// </summary>
        public virtual ParametroIntegracaoTerceiros Parametro { get; set; }
        #endregion
    }
}
