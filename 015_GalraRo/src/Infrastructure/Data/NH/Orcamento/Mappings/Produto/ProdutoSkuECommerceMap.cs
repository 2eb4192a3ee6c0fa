/*
 * Maps ProdutoSkuECommerce to SKU_PRODUTO_ECOMMERCE, the child side of ProdutoECommerce.SKUs
 * through Rprodutoecommerce, with plain columns for pricing, dimensions, weights and offer dates.
 * Two properties are computed by SQL at load time rather than stored, and the parent product is
 * reachable through a read-only reference.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Produto;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Produto
{
    [ExcludeFromCodeCoverage]
    public class ProdutoSkuECommerceMap : ClassMap<ProdutoSkuECommerce>
    {
        public ProdutoSkuECommerceMap()
        {
            Table("SKU_PRODUTO_ECOMMERCE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.CodigoProduto, "Codpro");
            Map(m => m.OidPlataforma, "Rplataforma");
            Map(m => m.Codigo, "Codigo");
            Map(m => m.Nome, "Nome");
            Map(m => m.Referencia, "Referencia");
            Map(m => m.IdProdutoECommerce, "Rprodutoecommerce");
            Map(m => m.IdMarcaECommerce, "Rmarcaecommerce");
            Map(m => m.Preco, "Preco");
            Map(m => m.PrecoDeLista, "Precodelista");
            Map(m => m.PercentualAcrescimoPrecoLista, "Percacrescimoprecolista");
            Map(m => m.Altura, "Altura");
            Map(m => m.Comprimento, "Comprimento");
            Map(m => m.Largura, "Largura");
            Map(m => m.PesoKilos, "Pesokg");
            Map(m => m.PesoCubico, "Pesocubico");
            Map(m => m.MultiplicadorUnidade, "Multiplicadorunidade");
            Map(m => m.Unidade, "Unidade");
            Map(m => m.ModalidadeFrete, "Modalidadefrete");
            Map(m => m.Kit, "Kit");
            Map(m => m.AlturaReal, "Alturareal");
            Map(m => m.ComprimentoReal, "Comprimentoreal");
            Map(m => m.LarguraReal, "Largurareal");
            Map(m => m.PesoRealKilos, "Pesorealkg");
            Map(m => m.EstoqueInfinito, "Estoqueinfinito");
            Map(m => m.Desativado, "Desativado");
            Map(m => m.IntegradoSite, "Integradosite");
            Map(m => m.InicioOferta, "Ofertainicio");
            Map(m => m.FimOferta, "Ofertafim");
            Map(m => m.ProdutoSemVariacao, "Produtosemvariacao");
            Map(m => m.CodigoEan, "Codigoean");
            Map(m => m.Variacao1, "Variacao1");
            Map(m => m.Variacao2, "Variacao2");
            Map(m => m.DataAtualizacaoCadastro, "Dataatualizacaocadastro");
            Map(m => m.CodigoProdutoCatalogo, "CODIGOCATALOGO");
            Map(m => m.OidStatusCatalogo, "OIDSTATUSCATALOGO");

            // Formula properties are evaluated inside the SELECT and are never inserted or
            // updated. GETDATE() stamps each load with the database server's current time, so two
            // loads of the same row give different values.
            Map(m => m.DataHoraConsulta).Formula("GETDATE()");
            // NHibernate prefixes the unqualified CODPRO with this row's alias, so the subquery
            // looks up the PRODUTOCAD price for this SKU's Codpro. ISNULL turns a null PRECOVEN
            // into 0, but a code with no PRODUTOCAD row still yields NULL, and TOP 1 keeps the
            // result to a single value.
            Map(m => m.PrecoCadastro).Formula("(SELECT  top 1 ISNULL(P.PRECOVEN,0) FROM PRODUTOCAD P WHERE P.CODPRO = CODPRO)");
            // Reads the same column that IdProdutoECommerce writes; read-only keeps the two from
            // both updating it.
            References(m => m.ProdutoECommerce, "Rprodutoecommerce").ReadOnly().LazyLoad().Fetch.Select();
        }
    }
}
