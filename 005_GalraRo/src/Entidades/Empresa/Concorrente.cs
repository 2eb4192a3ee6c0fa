using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Empresa
{
    /// <summary>
    /// Entidade de Concorrente.
    /// </summary>
    public class Concorrente : DomainBaseNoRules<Concorrente, IConcorrenteRepository>
    {
        #region Propriedades

        /// <summary>
        /// Código.
        /// </summary>
        public virtual int Codigo { get; set; }

        /// <summary>
        /// Nome do concorrente.
        /// </summary>
        public virtual string Nome { get; set; }

        /// <summary>
        /// Indica se deve utilizar o concorrente por classificação.
        /// </summary>
        public virtual string UtilizarConcorrentePorClassificacao { get; set; }

        #endregion
    }
}
