/*
 * Persistent setting for one parameter, platform and filial. OidParametro holds the parameter id
 * and Parametro the referenced ParametroECommerce entity. Valor keeps the setting as text, so
 * callers convert it themselves, and no behaviour is declared beyond the repository base.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Comum
{
    public class ParametrizacaoEcommerce : DomainBaseRepository<ParametrizacaoEcommerce, IParametrizacaoEcommerceRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        public virtual int OidPlataforma { get; set; }
        public virtual int OidParametro { get; set; }
        public virtual string Valor { get; set; }
        public virtual int OidFilial { get; set; }
        public virtual ParametroECommerce Parametro { get; set; }
        #endregion

        #region Métodos Síncronos
        #endregion

        #region Métodos Assíncronos
        #endregion

        #region Métodos Privados
        #endregion
    }
}
