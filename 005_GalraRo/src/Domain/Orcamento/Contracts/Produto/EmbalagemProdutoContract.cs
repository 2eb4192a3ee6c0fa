/*
 * Describes one product package: its barcode, the product code it belongs to, and the quantity it
 * holds.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region Usings
    using GalraRo.Core.Reflection;
    #endregion Usings
    public class EmbalagemProdutoContract
    {
        public string CodigoDeBarras { get; set; }

        public string CodigoProduto { get; set; }

        public double Quantidade { get; set; }
    }
}
