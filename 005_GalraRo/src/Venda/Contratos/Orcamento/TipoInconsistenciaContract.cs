namespace GalraRo.Venda.Contratos.Orcamento
{
    using System.Collections.Generic;

    using GalraRo.Core;

    /// <summary>
    /// Groups validation issues by type, with the colour and description used to show the group.
    /// </summary>
    public class TipoInconsistenciaContract : ContractBase
    {
        /// <summary>
        /// Cor do tipo de incosistência.
        /// </summary>
        public string Cor { get; set; }

        /// <summary>
        /// Descrição do tipo de incosistência.
        /// </summary>
        public string DescricaoTipo { get; set; }

        /// <summary>
        /// Lista de inconsistências.
        /// </summary>
        public IList<InconsistenciaContract> Inconsistencias { get; set; }

        /// <summary>
        /// Código do tipo de incosistência.
        /// </summary>
        public string Tipo { get; set; }
    }
}
