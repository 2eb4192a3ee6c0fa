/*
 * Maps third-party integration parameter definitions to PARAMETRO_INTEGRACAOTERC. Each definition
 * has an integrator, names, a type, an object-list identifier and an MU flag. All of these columns
 * are declared not null.
 */
namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    using FluentNHibernate.Mapping;
    using GalraRo.Domain.Orcamento.Entities.Integracao;

    public class ParametroIntegracaoTerceirosMap : ClassMap<ParametroIntegracaoTerceiros>
    {
        public ParametroIntegracaoTerceirosMap()
        {
            Table("PARAMETRO_INTEGRACAOTERC");
            LazyLoad();

            DynamicUpdate();

            // With Assigned, NHibernate generates no key, so the caller must set Id before saving.
            Id(x => x.Id).Column("ID").GeneratedBy.Assigned();

            Map(x => x.OidIntegrador).Column("RINTEGRADOR").Not.Nullable();

            Map(x => x.Nome).Column("NOME").Not.Nullable();

            Map(x => x.NomeInterno).Column("NOMEINTERNO").Not.Nullable();

            Map(x => x.Tipo).Column("TIPO").Not.Nullable();

            Map(x => x.OidListaDeObjetos).Column("RLISTADEOBJETOS").Not.Nullable();

            Map(x => x.InformacaoMU).Column("INFORMACAOMU").Not.Nullable();
        }
    }
}
