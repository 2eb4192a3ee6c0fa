/*
 * Queries SKU-level e-commerce data: a single SKU by platform and codes, SKU lists by product id
 * or reference, a GTIN prefix check used by the product repository's EAN validation, and a raw-SQL
 * catalogue listing. The listing puts optional filter fragments into one string and splices it
 * into both halves of a UNION ALL. It then binds only the parameters whose fragments were added,
 * so the two sets of conditions must stay in step. Paging there is done in SQL with ROW_NUMBER and
 * a repeated COUNT rather than through the Page helper.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Produto;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Data.NHibernate.Transform;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Data.Pagging;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto
{
    public class ProdutoSkuECommerceRepository : RepositoryBase<ProdutoSkuECommerce>, IProdutoSkuECommerceRepository
    {
        /// <summary>
        /// The platform filter is always applied, and each code adds a filter only when not null or
        /// empty. SingleOrDefault returns null for no match and throws for more than one, which can
        /// happen when both codes are empty. The inner JoinAlias drops SKUs without a parent
        /// product.
        /// </summary>
        public ProdutoSkuECommerce ObterProdutoOuVariacaoPorPlataforma(int oidPlataforma, string codigoProdutoErp, string codigoProdutoIntegrador)
        {
            ProdutoSkuECommerce skuECommerceAlias = null;
            ProdutoECommerce produtoECommerceAlias = null;

            var session = this.Session.QueryOver<ProdutoSkuECommerce>(() => skuECommerceAlias)
                .JoinAlias(() => skuECommerceAlias.ProdutoECommerce, () => produtoECommerceAlias);

            session.Where(() => skuECommerceAlias.OidPlataforma == oidPlataforma);

            if (!string.IsNullOrEmpty(codigoProdutoErp))
                session.Where(() => skuECommerceAlias.CodigoProduto == codigoProdutoErp);

            if (!string.IsNullOrEmpty(codigoProdutoIntegrador))
                session.Where(() => skuECommerceAlias.Referencia == codigoProdutoIntegrador);

            return session.SingleOrDefault();
        }

        /// <summary>
        /// A positive idProdutoErp selects SKUs by IdProdutoECommerce and ignores
        /// codigoProdutoIntegrador. A null, zero or negative id falls back to matching Referencia,
        /// which with the default argument means SKUs whose reference is the empty string.
        /// </summary>
        public IList<ProdutoSkuECommerce> ObterPorIdProdutoErp(int? idProdutoErp, string codigoProdutoIntegrador = "")
        {
            ProdutoSkuECommerce skuECommerceAlias = null;

            var session = this.Session.QueryOver<ProdutoSkuECommerce>(() => skuECommerceAlias);

            if (idProdutoErp.HasValue && idProdutoErp > 0)
                session.Where(() => skuECommerceAlias.IdProdutoECommerce == idProdutoErp);
            else
                session.Where(() => skuECommerceAlias.Referencia == codigoProdutoIntegrador);

            return session.List();
        }

        /// <summary>
        /// The prefix is bound as a string to both bounds, so a row matches when PREFIXOINICIAL
        /// &lt;= prefix &lt;= PREFIXOFINAL, with both ends included; any matching row gives true,
        /// none gives false.
        /// </summary>
        public bool ValidarGtinEanProdutoEcommerce(string prefixoGtin)
        {
            var listaGtin = this.Session.CreateSQLQuery("SELECT * FROM GTIN_PREFIXO (NOLOCK) WHERE PREFIXOINICIAL <= :PrefixoGetin AND PREFIXOFINAL >= :PrefixoGetin")
                .SetString("PrefixoGetin", prefixoGtin).List();

            if (listaGtin != null && listaGtin.Count > 0)
                return true;
            else
                return false;
        }

        public PageMessage<ProdutoCatalogoECommerceContract> ListarProdutosIntegracaoCatalogo(int oidPlataforma, int oidStatusCatalogo, string codigoProdutoErp, int codigoProdutoCatalogo, int tamanhoPagina, int numeroPagina)
        {
            // A numeroPagina of 0 or less is treated as page 1; tamanhoPagina is used as given.
            if (!(numeroPagina > 0)) numeroPagina = 1;

            string sqlAdd = " ";
            // A status above 7 filters on that exact status; otherwise only statuses above 7 are
            // kept, so rows with status 7 or lower never appear.
            if (oidStatusCatalogo > 7)
                sqlAdd += "AND P.OIDSTATUSCATALOGO = :oidStatusCatalogo ";
            else
                sqlAdd += "AND P.OIDSTATUSCATALOGO > 7 ";

            // A null or blank codigoProdutoErp adds no product code filter.
            if (!string.IsNullOrWhiteSpace(codigoProdutoErp))
                sqlAdd += "AND S.CODPRO = :codigoProdutoErp ";

            // A catalogue code adds a filter only when positive.
            if (codigoProdutoCatalogo > 0)
                sqlAdd += "AND P.CODIGOCATALOGO = :codigoProdutoCatalogo ";

            // The first half of the UNION ALL lists products without variation (PRODUTOSEMVARIACAO
            // = 1) with product-level name, reference, status and catalogue code. The second half
            // lists variations (= 0) with the SKU's own values, and sqlAdd.Replace("P.", "S.")
            // moves the status and catalogue filters onto SKU columns. Rows are numbered by name
            // and joined to ITEM for the status name. A page keeps RowNumber from size*page-size+1
            // to size*page, so size 20 and page 3 give rows 41 to 60.
            var query = this.Session.CreateSQLQuery(@"WITH Paginacao AS (SELECT ROW_NUMBER() OVER ( ORDER BY V.Nome ) as 'RowNumber',
	                V.CODPRO CodigoProdutoErp, V.ID IdProdutoErp, V.CODIGO IdCodigoProdutoIntegrador, 
	                V.NOME Nome, V.REFERENCIA CodigoProdutoIntegrador, V.PRODUTOSEMVARIACAO ProdutoSemVariacao,
	                V.OIDSTATUSCATALOGO OidStatusCatalogo, C.NOME NomeStatusCatalogo,
                    V.CODIGOCATALOGO CodigoProdutoCatalogo, V.CODIGOEAN Ean 
	        FROM (SELECT S.CODPRO, P.ID, P.CODIGO, P.NOME, P.REFERENCIA, S.PRODUTOSEMVARIACAO, P.OIDSTATUSCATALOGO, P.CODIGOCATALOGO, S.CODIGOEAN
			        FROM SKU_PRODUTO_ECOMMERCE S (NOLOCK)
			            JOIN PRODUTO_ECOMMERCE P (NOLOCK) ON P.ID = S.RPRODUTOECOMMERCE
			        WHERE S.RPLATAFORMA = :oidPlataforma " + sqlAdd + @" AND S.PRODUTOSEMVARIACAO = 1
			    UNION ALL
			        SELECT S.CODPRO, S.ID, S.CODIGO, S.NOME, S.REFERENCIA, S.PRODUTOSEMVARIACAO, S.OIDSTATUSCATALOGO, S.CODIGOCATALOGO, S.CODIGOEAN
			        FROM SKU_PRODUTO_ECOMMERCE S (NOLOCK)
			            JOIN PRODUTO_ECOMMERCE P (NOLOCK) ON P.ID = S.RPRODUTOECOMMERCE
			        WHERE S.RPLATAFORMA = :oidPlataforma " + sqlAdd.Replace("P.", "S.") + @" AND S.PRODUTOSEMVARIACAO = 0
                ) V
                JOIN ITEM C (NOLOCK) ON C.OID = V.OIDSTATUSCATALOGO)
            SELECT (SELECT COUNT(1) FROM Paginacao) TotalRecords,* FROM Paginacao  WHERE RowNumber BETWEEN ((:tamanhoPagina * :numeroPagina)-:tamanhoPagina+1) AND (:tamanhoPagina * :numeroPagina) 
            ORDER BY RowNumber ");

            // Each optional parameter below is bound under the same condition that added its
            // fragment to sqlAdd. Changing one condition without the other leaves a named
            // parameter unbound or binds one the SQL does not contain.
            query.SetInt64("oidPlataforma", oidPlataforma);

            if (oidStatusCatalogo > 7)
                query.SetInt64("oidStatusCatalogo", oidStatusCatalogo);

            if (!string.IsNullOrWhiteSpace(codigoProdutoErp))
                query.SetString("codigoProdutoErp", codigoProdutoErp);

            if (codigoProdutoCatalogo > 0)
                query.SetInt64("codigoProdutoCatalogo", codigoProdutoCatalogo);

            // tamanhoPagina is bound unchanged: 0 gives the range 1 to 0, which returns no rows.
            query.SetInt64("numeroPagina", numeroPagina).SetInt64("tamanhoPagina", tamanhoPagina);

            // DeepTransformer turns the rows into ProdutoCatalogoECommerceContract objects,
            // including the TotalRecords column read below.
            query.SetResultTransformer(new DeepTransformer(typeof(ProdutoCatalogoECommerceContract)));
            var produtos = query.List<ProdutoCatalogoECommerceContract>();

            int totalRecords = 0;
            // Every row carries the same COUNT, so the first row supplies it. An empty page,
            // including one past the last page, reports 0 even when matching rows exist.
            if (produtos.HasItems())
            {
                totalRecords = (int)produtos[0].TotalRecords;
            }

            // The first argument is the 1-based position of the page's first row, 41 for size 20
            // and page 3; the page number is reported as 0 when nothing was counted.
            var retorno = new GalraRo.Data.Pagging.PageMessage<ProdutoCatalogoECommerceContract>(tamanhoPagina * (numeroPagina - 1) + 1, tamanhoPagina, totalRecords, produtos, totalRecords == 0 ? 0 : numeroPagina);

            return retorno;
        }
    }
}
