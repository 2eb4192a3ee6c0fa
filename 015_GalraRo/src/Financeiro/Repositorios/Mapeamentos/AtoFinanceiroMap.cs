/*
 * Maps AtoFinanceiro with an assigned OID and stores its type as the TipoDeAtoFinanceiro enum. The
 * act owns its actions as a collection keyed by RATOFINANCEIRO, which is loaded with the act
 * through a separate select.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Financeiro.Repositorios.Mapeamentos
{
    public class AtoFinanceiroMap : ClassMap<AtoFinanceiro>
    {
        public AtoFinanceiroMap() 
        {
            Table("AtoFinanceiro");
            DynamicUpdate();
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();
            Where("OID > 100000");
            Map(m => m.OidEstorno, "RESTORNO");
            Map(m => m.OidDocDevolucao, "RDOCDEVOLUCAO");
            Map(m => m.Tipo, "RTIPO").CustomType<TipoDeAtoFinanceiro>();
            Map(m => m.Data, "DATA");
            // AllDeleteOrphan saves and deletes the actions together with the act, and an action
            // removed from the collection is deleted. This collection filters on 7, not on the
            // 100000 used for the class.
            HasMany(m => m.AcaoFinanceira).KeyColumn("RATOFINANCEIRO")
                                          .Where("OID > 7 AND RATOFINANCEIRO > 7")
                                          .Not.LazyLoad()
                                          .Fetch.Select()
                                          .NotFound.Ignore()
                                          .Cascade.AllDeleteOrphan();
            HasOne(m => m.Item).LazyLoad().Fetch.Select();
        }
    }
}
