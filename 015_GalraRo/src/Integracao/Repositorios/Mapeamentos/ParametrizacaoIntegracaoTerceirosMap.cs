/*
 * Maps per-integrator parameter values to PARAMETRIZACAO_INTEGRACAOTERC. Each row carries the raw
 * parameter ID and also a lazy reference to the parameter definition.
 */
namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    using FluentNHibernate.Mapping;
    using GalraRo.Domain.Orcamento.Entities.Integracao;

    public class ParametrizacaoIntegracaoTerceirosMap : ClassMap<ParametrizacaoIntegracaoTerceiros>
    {
        public ParametrizacaoIntegracaoTerceirosMap()
        {
            Table("PARAMETRIZACAO_INTEGRACAOTERC");
            LazyLoad();

            DynamicUpdate();

            Id(x => x.Id).GeneratedBy.Identity().Column("ID");

            Map(x => x.OidIntegrador).Column("RINTEGRADOR").Not.Nullable();

            Map(x => x.Valor).Column("VALOR");

            Map(x => x.IdParametro).Column("RPARAMETRO").Not.Nullable();

            // RPARAMETRO is mapped twice. The reference is ReadOnly, so inserts and updates write
            // the column only through IdParametro.
            References(m => m.Parametro, "RPARAMETRO").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
