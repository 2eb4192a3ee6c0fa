/*
 * Maps payment-plan authorizations onto ITEMAUTORIZADO, exposing the branch both as a raw key and
 * as a read-only association over the same column.
 */
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using GalraRo.Entidades.Empresa;
using FluentNHibernate.Mapping;

namespace GalraRo.Entidades.Comum
{
    public class FilialAutorizadaPlanoDePagamentoMap : ClassMap<FilialAutorizadaPlanoDePagamento>
    {
        #region Construtor

        public FilialAutorizadaPlanoDePagamentoMap()
        {
            Table("ITEMAUTORIZADO");

            DynamicUpdate();

            // The application must set Oid before saving; NHibernate generates none.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            // Every load and query skips rows with OID up to 100000.
            Where("OID > 100000");

            Map(x => x.OidFilial).Column("RPESSOA").Not.Nullable();
            Map(x => x.OidPlanoDePagamento).Column("RITEM").Not.Nullable();
            Map(x => x.OidAprovadoPor).Column("RAPROVADOPOR").Not.Nullable();
            Map(x => x.OidCanceladoPor).Column("RCANCELADOPOR").Not.Nullable();

            Map(x => x.Observacao).Column("OBSERVACAO");
            Map(x => x.Codigo).Column("CODIGO");

            Map(x => x.Cancelado).Column("CANCELADO");
            Map(x => x.Aprovado).Column("APROVADO");

            // OidFilial alone writes RPESSOA; a missing branch row yields null, not an error.
            References(m => m.Filial, "RPESSOA").LazyLoad().ReadOnly().Cascade.None().NotFound.Ignore().Fetch.Select();
        }

        #endregion
    }
}
