using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Tinting system entry with an integer code and a description.
    /// </summary>
    public class SistemaTintometricoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código na Tabela SistemaTintometricoContract
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Descricao na Tabela SistemaTintometricoContract
        /// </summary>
        public string Descricao { get; set; }

    }

}
