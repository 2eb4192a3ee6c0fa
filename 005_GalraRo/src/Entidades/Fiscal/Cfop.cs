using GalraRo.Repositorios.Fiscal;
using Newtonsoft.Json;
using GalraRo.Seguranca;
using GalraRo.Spring.Data;


namespace GalraRo.Entidades.Fiscal
{
    /// <summary>
    /// Representa o código fiscal de operações e de prestações.
    /// </summary>
    public class Cfop : DomainBaseRepository<Cfop, ICfopRepository>
    {
        #region - Propriedades -
        
        /// <summary>
        /// Código do CFOP.
        /// </summary>
        public virtual string Codigo { get; set; }
        
        /// <summary>
        /// Descrição do CFOP.
        /// </summary>
        public virtual string Descricao { get; set; }

        #endregion
    }
}
