/*
 * Maps TipoPesquisa to TIPOPESQUISA with a read-write cache, taking Nome from the ITEM row that
 * has the same OID.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.SimulacaoPreco;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    public class TipoPesquisaMap : ClassMap<TipoPesquisa>
    {
        public TipoPesquisaMap()
        {
            Table("TIPOPESQUISA");
            DynamicUpdate();
            LazyLoad();
            Cache.ReadWrite();

            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            // Queries return only rows whose OID is above 7.
            Where("OID > 7");

            Map(x => x.OidSinal).Column("RSINAL").Not.Nullable();
            Map(x => x.OidBaseCalculo).Column("RBASECALCULO").Not.Nullable();
            Map(x => x.OidCalculo).Column("RCALCULO").Not.Nullable();
            Map(x => x.OidTipo).Column("RTIPO").Not.Nullable();
            Map(x => x.Cascata).Column("CASCATA");
            Map(x => x.Valor).Column("VALOR");
            Map(x => x.BaseComIpi).Column("BASECOMIPI");

            // Not.Optional makes this an inner join, so a type without an ITEM row is not loaded,
            // and saving a type writes its ITEM row too.
            Join("ITEM", j => { j.Fetch.Join().Not.Optional(); j.KeyColumn("OID"); j.Map(m => m.Nome, "Nome"); });
        }
    }
}
