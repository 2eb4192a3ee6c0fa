/*
 * Maps FatoFinanceiro onto its table, keyed by OID. The foreign key codes are kept as plain
 * not-null columns, with only AtoFinanceiro also exposed as an object. Precision and length
 * settings describe the column types used when the schema is generated. DynamicUpdate limits
 * updates to changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class FatoFinanceiroMap : ClassMap<FatoFinanceiro>
    {
        public FatoFinanceiroMap()
        {
            Table("FatoFinanceiro");
            DynamicUpdate();
            LazyLoad();
            // Every query adds this condition. For example, OID 100000 is never loaded and 100001
            // is.
            Where("OID > 100000");
            Id(m => m.Codigo, "OID");
            Map(m => m.DataConciliado, "DATACONCILIADO");

            // These foreign key codes are plain columns; RATOFINANCEIRO is also read by the
            // read-only AtoFinanceiro reference below.
            Map(x => x.OidMoeda).Column("RMOEDA").Not.Nullable().Precision(10);
            Map(x => x.OidTipo).Column("RTIPO").Not.Nullable().Precision(10);
            Map(x => x.OidFontePagadora).Column("RFONTEPAGADORA").Not.Nullable().Precision(10);
            Map(x => x.OidAtoFinanceiro).Column("RATOFINANCEIRO").Not.Nullable().Precision(10);
            Map(x => x.OidHistorico).Column("RHISTORICO").Not.Nullable().Precision(10);
            Map(x => x.OidTpo).Column("RTPO").Not.Nullable().Precision(10);
            Map(x => x.OidFatoFinanceiro).Column("RFATOFINANCEIRO").Not.Nullable().Precision(10);

            Map(x => x.Disponibilidade).Column("DISPONIBILIDADE");
            Map(x => x.Data).Column("DATA");
            Map(x => x.Historico).Column("HISTORICO").Length(254);
            Map(x => x.Transferencia).Column("TRANSFERENCIA").Precision(10);
            // Precision 18 with scale 2 allows up to 16 digits before the decimal point and two
            // after.
            Map(x => x.Valor).Column("VALOR").Precision(18).Scale(2);
            Map(x => x.Emissao).Column("EMISSAO").Precision(10);
            Map(x => x.Sinal).Column("SINAL").Precision(10);
            Map(x => x.Situacao).Column("SITUACAO").Precision(10).CustomType<SituacaoFatoFinanceiro>();
            Map(x => x.OidFilialAlternativa).Column("RFILIALALTERNATIVA").Not.Nullable().Precision(10);

            // Saving a FatoFinanceiro never saves the AtoFinanceiro. The ato is read by its own
            // select on first access, and it is null when no row matches.
            References(m => m.AtoFinanceiro, "RATOFINANCEIRO").ReadOnly().LazyLoad().Cascade.None().NotFound.Ignore().Fetch.Select();
        }
    }
}
