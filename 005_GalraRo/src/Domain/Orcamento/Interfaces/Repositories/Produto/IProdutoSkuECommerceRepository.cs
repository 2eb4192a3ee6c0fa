/*
 * Declares the repository contract for e-commerce SKUs. It finds a product or variation on a
 * platform by ERP or integrator code, checks a GTIN/EAN prefix, lists SKUs by ERP product id, and
 * pages the catalog-integration list as ProdutoCatalogoECommerceContract.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.Produto;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto
{
    [ObjectMap("ProdutoSkuECommerceRepository")]
    public interface IProdutoSkuECommerceRepository : IRepositoryBase<ProdutoSkuECommerce>
    {
        ProdutoSkuECommerce ObterProdutoOuVariacaoPorPlataforma(int oidPlataforma, string codigoProdutoErp, string codigoProdutoIntegrador);
        bool ValidarGtinEanProdutoEcommerce(string prefixoGtin);

        /// <summary>
        /// idProdutoErp is nullable and codigoProdutoIntegrador defaults to an empty string.
        /// </summary>
        IList<ProdutoSkuECommerce> ObterPorIdProdutoErp(int? idProdutoErp, string codigoProdutoIntegrador = "");

        /// <summary>
        /// Filters by platform, catalog status, ERP product code and catalog product code, then
        /// pages by size and number.
        /// </summary>
        PageMessage<ProdutoCatalogoECommerceContract> ListarProdutosIntegracaoCatalogo(int oidPlataforma, int oidStatusCatalogo, string codigoProdutoErp, int codigoProdutoCatalogo, int tamanhoPagina, int numeroPagina);

    }
}
