/*
 * Maps Composicao onto table COMPOSICAO and hides rows with OID 7 or lower. Five foreign-key
 * columns are written through plain Oid properties declared not-null. The TipoPesquisa and Calculo
 * references read two of those same columns as lazy, read-only objects.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.SimulacaoPreco;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    public class ComposicaoMap : ClassMap<Composicao>
    {
        public ComposicaoMap()
        {
            Table("COMPOSICAO");
            DynamicUpdate();
            LazyLoad();
            // Read-write second-level caching applies when a cache is configured.
            Cache.ReadWrite();
            // The application assigns OID before saving, and NHibernate does not generate it.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Where("OID > 7");

            Map(x => x.OidPesquisa)
                .Column("RPESQUISA")
                .Not.Nullable();
            Map(x => x.OidTipoPesquisa)
                .Column("RTIPOPESQUISA")
                .Not.Nullable();
            Map(x => x.OidDetalheOrdem)
                .Column("RDETALHEORDEM")
                .Not.Nullable();
            Map(x => x.OidFornecedorColeta)
                .Column("RFORNECEDORCOLETA")
                .Not.Nullable();
            Map(x => x.OidCalculo)
                .Column("RCALCULO")
                .Not.Nullable();
            Map(x => x.Valor)
                .Column("VALOR");
            Map(x => x.TwNumeroOrdem)
                .Column("TWNUMORD");
            Map(x => x.TwItem)
                .Column("TWITEM");
            Map(x => x.TwCodigoProduto)
                .Column("TWCODPRO");
            Map(x => x.TwNumeroPedido)
                .Column("TWNUMPED");
            Map(x => x.TwNumeroPrevia)
                .Column("TWnumprevia");
            Map(x => x.ComposicaoPorPeso)
                .Column("COMPOSICAOPORPESO");
            Map(x => x.PercentualValor)
                .Column("PERCENTUALVALOR");

            // If the referenced row is missing, the reference loads as null instead of throwing,
            // because of NotFound.Ignore.
            References(m => m.TipoPesquisa, "RTIPOPESQUISA").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
            // RCALCULO is written through OidCalculo above. This reference only reads it, loading
            // the row by its own select when first used.
            References(m => m.Calculo, "RCALCULO").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
        }
    }
}
