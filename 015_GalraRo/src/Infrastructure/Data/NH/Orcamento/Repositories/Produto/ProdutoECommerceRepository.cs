/*
 * Reads e-commerce product records through NHibernate. Listar builds a filtered, ordered and paged
 * QueryOver over products joined to their SKUs, and ObterPorReferenciaSku looks up one product by
 * reference. ObterEanValido picks the first usable EAN for a product code. To do so it fetches
 * candidate codes from the product repository and checks each one's length against the
 * FormatosGtin values. It then asks the SKU repository whether the candidate's three-character
 * prefix falls in a GTIN_PREFIXO range.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Produto
{
    public class ProdutoECommerceRepository : RepositoryBase<ProdutoECommerce>, IProdutoECommerceRepository
    {
        /// <summary>
        /// Every filter argument is optional: a zero or negative id, a null or empty code, a null
        /// date or a platform of 7 or less adds no condition, so a call with all of them unset
        /// lists every non-deactivated product that has a SKU.
        /// </summary>
        public GalraRo.Data.Pagging.PageMessage<ProdutoECommerce> Listar(int oidPlataforma, int idProdutoIntegrador,
            int idProdutoErp, string codigoProdutoErp,
            string codigoProdutoIntegrador, DateTime? dataAtualizacao,
            int tamanhoPagina, int numeroPagina, bool considerarDesativados = false)
        {
            // Clamps the page size: 0 or anything above FenixConfig.RestApiTamanhoMaximoPaginaWMS
            // becomes that maximum, while other values, negative ones included, pass through
            // unchanged.
            if (tamanhoPagina == 0 || tamanhoPagina > FenixConfig.RestApiTamanhoMaximoPaginaWMS)
                tamanhoPagina = FenixConfig.RestApiTamanhoMaximoPaginaWMS;

            // The aliases stay null; they only name the query roots inside the lambdas, which
            // NHibernate reads as expression trees and does not run.
            ProdutoECommerce produtoECommerceAlias = null;
            ProdutoSkuECommerce produtoSkuECommerceAlias = null;

            // JoinAlias makes an inner join by default, so products without any SKU row are left
            // out; the SKU alias is what lets the ERP code filter below reach SKU columns.
            var session = this.Session
                .QueryOver<ProdutoECommerce>(() => produtoECommerceAlias)
                .JoinAlias(() => produtoECommerceAlias.ProdutoSkuECommerce, () => produtoSkuECommerceAlias);

            if (idProdutoIntegrador > 0)
                session.Where(() => produtoECommerceAlias.Codigo == idProdutoIntegrador);

            if (idProdutoErp > 0)
                session.Where(() => produtoECommerceAlias.Id == idProdutoErp);

            // Only platform values above 7 add this filter; 7 or below lists products of every
            // platform.
            if (oidPlataforma > 7)
                session.Where(() => produtoECommerceAlias.OidPlataforma == oidPlataforma);

            if (!string.IsNullOrEmpty(codigoProdutoErp))
                session.Where(() => produtoSkuECommerceAlias.CodigoProduto == codigoProdutoErp);

            if (!string.IsNullOrEmpty(codigoProdutoIntegrador))
                session.Where(() => produtoECommerceAlias.Referencia == codigoProdutoIntegrador);

            // The date filter is inclusive, keeping products updated at or after dataAtualizacao.
            if (dataAtualizacao.HasValue)
                session.Where(() => produtoECommerceAlias.DataAtualizacaoCadastro >= dataAtualizacao);

            // Products with Desativado other than 0 are skipped unless considerarDesativados is
            // true.
            if (!considerarDesativados)
                session.Where(() => produtoECommerceAlias.Desativado == 0);

            // Ties on update date are broken by Id, so pages follow a repeatable order between
            // calls.
            session.OrderBy(o => o.DataAtualizacaoCadastro).Asc()
                   .ThenBy(o => o.Id).Asc();

            // numeroPagina is passed as ActualPage with no check, unlike the page size.
            var result = session.Page<ProdutoECommerce>(new PageMessage()
            {
                ActualPage = numeroPagina,
                PageSize = tamanhoPagina
            });

            return result;
        }

        /// <summary>
        /// Returns null when no product has that reference; SingleOrDefault throws if more than one
        /// does.
        /// </summary>
        public ProdutoECommerce ObterPorReferenciaSku(string referenciaSku)
        {
            ProdutoECommerce produtoECommerceAlias = null;

            var session = this.Session.QueryOver<ProdutoECommerce>(() => produtoECommerceAlias)
                .Where(() => produtoECommerceAlias.Referencia == referenciaSku);

            return session.SingleOrDefault();
        }

        /// <summary>
        /// Obter Ean válido do Produto.
        /// </summary>
        /// <param name="codigoProduto">Código do Produto.</param>
        /// <returns>EAN válido.</returns>
        public string ObterEanValido(string codigoProduto)
        {
            var codigos = this.ObterCandidatosEan(codigoProduto);

            // A null or empty candidate list goes straight to the empty-string result.
            if (codigos != null
                && codigos.Count > 0)
                foreach (var candidato in codigos)
                {
                    // Each candidate is trimmed before validation, and the trimmed form is what is
                    // returned. A null candidate trims to null and is rejected by the length
                    // check.
                    if (this.ValidarGtin(candidato?.Trim()))
                        return candidato?.Trim();
                }

            return string.Empty;
        }

        /// <summary>
        /// Validar <paramref name="candidato"/> contendo um dos formatos <see cref="FormatosGtin.UPCA"/>, <see cref="FormatosGtin.UPCE"/>, <see cref="FormatosGtin.EAN13"/> ou <see cref="FormatosGtin.GTIN"/>
        /// </summary>
        private bool ValidarGtin(string candidato)
        {
            // A null candidate gets length 0 instead of throwing.
            var tamanho = candidato?.Length ?? 0;

            // A length is accepted only when it equals the integer value of one of the four
            // FormatosGtin members; the digits themselves are not checked here, only the prefix
            // below.
            if (!(tamanho == (int)FormatosGtin.UPCA || tamanho == (int)FormatosGtin.UPCE || tamanho == (int)FormatosGtin.EAN13 || tamanho == (int)FormatosGtin.GTIN))
                return false;

            // For the GTIN length the first character is skipped and the prefix is characters 1 to
            // 3; every other format takes characters 0 to 2.
            var prefixoGtin = tamanho == (int)FormatosGtin.GTIN
                ? candidato.Substring(1, 3)
                : candidato.Substring(0, 3);

            // The result depends only on whether the IProdutoSkuECommerceRepository reached
            // through DomainBaseRepository finds a GTIN_PREFIXO range containing the prefix.
            return DomainBaseRepository<ProdutoSkuECommerce, IProdutoSkuECommerceRepository>.Repository.ValidarGtinEanProdutoEcommerce(prefixoGtin);
        }

        /// <summary>
        /// Obter candidatos para Ean
        /// </summary>
        private IList<string> ObterCandidatosEan(string codigoProduto)
        {
            // Candidates come from the product repository through the static DomainBase accessor;
            // their order decides which valid code ObterEanValido returns first.
            return DomainBase<Entidades.Produto.Produto,
                Repositorios.Produto.IProdutoRepository,
                Regras.Produto.IProdutoRules>.Repository.ObterListaCodigoEanProduto(codigoProduto);
        }
    }
}
