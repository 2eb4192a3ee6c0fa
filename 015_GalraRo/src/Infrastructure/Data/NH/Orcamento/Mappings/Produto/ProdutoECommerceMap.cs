/*
 * Maps ProdutoECommerce to PRODUTO_ECOMMERCE. Several foreign-key columns are paired with both a
 * writable raw value and a read-only entity reference, and the SKUs and category links are lazily
 * loaded collections keyed by rProdutoECommerce. The raw properties are what gets written; the
 * references serve only for reading.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;
using GalraRo.Entidades.Comum;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    [ExcludeFromCodeCoverage]
    public class ProdutoECommerceMap : ClassMap<ProdutoECommerce>
    {
        public ProdutoECommerceMap()
        {
            Table("PRODUTO_ECOMMERCE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.OidPlataforma, "RPLATAFORMA");
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.Nome, "NOME");
            Map(m => m.Descricao, "Descricao");
            Map(m => m.DescricaoCurta, "DescricaoCurta");
            Map(m => m.CodigoMarcaECommerce, "RMARCAECOMMERCE");
            // RMARCAECOMMERCE is already mapped by CodigoMarcaECommerce. Read-only keeps the
            // reference out of inserts and updates, since NHibernate rejects a column written by
            // two properties, so changing the brand means setting the code.
            References(m => m.MarcaECommerce, "RMARCAECOMMERCE").ReadOnly().LazyLoad().Fetch.Select();
            Map(m => m.Referencia, "REFERENCIA");
            Map(m => m.DescricaoMetaTag, "DESCRICAOMETATAG");
            Map(m => m.Titulo, "TITULO");
            Map(m => m.PalavrasChave, "PALAVRASCHAVE");
            Map(m => m.Link, "LINK");
            Map(m => m.Desativado, "DESATIVADO");
            Map(m => m.IntegradoSite, "INTEGRADOSITE");
            Map(m => m.Modelo, "MODELO");
            Map(m => m.Informacoes, "INFORMACOES");
            Map(m => m.Especificacoes, "ESPECIFICACOES");
            Map(m => m.PossuiVariacoes, "POSSUIVARIACAO");
            Map(m => m.IdSkuECommerce, "RSKUECOMMERCE");
            // With no cascade, saving or deleting a product leaves its SKU rows untouched, so
            // those rows are persisted through their own map. Fetch.Select loads the collection
            // with a separate query on first access.
            HasMany(m => m.SKUs).KeyColumn("rProdutoECommerce").LazyLoad().Fetch.Select().Cascade.None();
            Map(m => m.IdCaracteristicaVariacaoUm, "RCARACTERISTICAVARIACAO1");
            Map(m => m.IdCaracteristicaVariacaoDois, "RCARACTERISTICAVARIACAO2");
            Map(m => m.CodigoProdutoVinculado, "RPRODUTOVINCULADO");
            Map(m => m.CodigoAlternativo, "CODIGOALTERNATIVO");
            Map(m => m.DataAtualizacaoCadastro, "DATAATUALIZACAOCADASTRO");
            Map(m => m.CodigoProdutoCatalogo, "CODIGOCATALOGO");
            Map(m => m.OidStatusCatalogo, "OIDSTATUSCATALOGO");
            Map(m => m.LinkCatalogo, "LINKCATALOGO");
            Map(m => m.LinkVideo, "LINKVIDEO");
            HasMany(m => m.ListaProdutoCategoriaECommerce).KeyColumn("rProdutoECommerce").LazyLoad().Fetch.Select().Cascade.None();
            // Shares its column with IdSkuECommerce. Unlike the other references it has no
            // LazyLoad() call, so it follows the default laziness.
            References(m => m.ProdutoSkuECommerce, "RSKUECOMMERCE").ReadOnly().Fetch.Select();
            // RSUBCATEGORIA and RDEPARTAMENTO have no writable property here, so this mapping
            // never writes those columns.
            References(m => m.SubCategoriaECommerce, "RSUBCATEGORIA").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.DepartamentoECommerce, "RDEPARTAMENTO").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.PlataformaECommerce, "RPLATAFORMA").ReadOnly().LazyLoad().Fetch.Select();
        }
    }
}
