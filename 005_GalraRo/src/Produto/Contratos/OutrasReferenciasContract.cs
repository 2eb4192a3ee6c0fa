using GalraRo.Core.Reflection;
using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Alternate reference and EAN barcode for a product, tied to it by CodigoProduto.
    /// </summary>
    public class OutrasReferenciasContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código na Tabela OutrasReferenciasContract
        /// </summary>
        [Map("Produto.Codigo")]
        public string CodigoProduto { get; set; }
        /// <summary>
        /// Outras Referencias
        /// </summary>
        public string Referencia { get; set; }
        /// <summary>
        /// Código na Tabela OutrasReferenciasContract
        /// </summary>
        public string CodigoBarraEAN { get; set; }

    }

}
