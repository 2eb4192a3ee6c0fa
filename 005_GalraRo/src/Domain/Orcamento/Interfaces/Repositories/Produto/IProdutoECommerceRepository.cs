/*
 * Declares the repository contract for e-commerce products: a lookup by SKU reference, a paged
 * list, and a read of the EAN for a product code.
 */
using System;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto
{
    [ObjectMap("ProdutoECommerceRepository")]
    public interface IProdutoECommerceRepository : IRepositoryBase<ProdutoECommerce>
    {
        ProdutoECommerce ObterPorReferenciaSku(string referenciaSku);

        /// <summary>
        /// Filters by platform, ERP and integrator ids and codes, and an optional update date;
        /// paging uses tamanhoPagina and numeroPagina, and considerarDesativados defaults to false.
        /// </summary>
        PageMessage<ProdutoECommerce> Listar(int oidPlataforma, int idProdutoIntegrador, int idProdutoErp, string codigoProdutoErp, string codigoProdutoIntegrador, DateTime? dataAtualizacao, int tamanhoPagina, int numeroPagina, bool considerarDesativados = false);

        string ObterEanValido(string codigoProduto);
    }
}
