using GalraRo.Core;
using GalraRo.Core.Enums;
using GalraRo.Venda;
using System.Collections.Generic;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade responsável por armazenar
    /// as inconsistencias de orçamento.
    /// </summary>
    public class TipoInconsistencia : ITransformable
    {
        #region Propriedades
        /// <summary>
        /// Cor do tipo inconsistencia.
        /// </summary>
        public string Cor { get; set; }

        /// <summary>
        /// Descrição do tipo inconsistencia.
        /// </summary>
        public string DescricaoTipo
        {
            // Computed on every read from the description attribute of the Tipo enum member,
            // matched by name.
            get
            {
                return EnumHelper.GetItemDescription(typeof(TipoInconsistenciaOrcamento), Tipo.ToString());
            }
        }

        /// <summary>
        /// Inconsistencias do tipo <see cref="Tipo"/>
        /// </summary>
        public IList<Inconsistencia> Inconsistencias { get; set; }

        /// <summary>
        /// Tipo da inconsistencia.
        /// </summary>
        public TipoInconsistenciaOrcamento Tipo { get; set; }

        /// <summary>
        /// Transformando
        /// </summary>
        public virtual bool Transforming { get; set; }

        #endregion
    }
}
