using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Product status with a commission percentage.
    /// </summary>
    public class StatusProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código na Tabela StatusProdutoContract
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Display text for the status code.
        /// </summary>
        public string Descricao { get; set; }
        /// <summary>
        /// Free text type. The allowed values are not limited here.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// PercentualComissao na Tabela StatusProdutoContract
        /// </summary>
        public double PercentualComissao { get; set; }

    }

}
