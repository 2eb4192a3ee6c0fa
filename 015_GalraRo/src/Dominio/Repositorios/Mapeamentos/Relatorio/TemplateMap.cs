/*
 * Maps report templates to web.TemplateRelatorio, with a database-generated key and a lazily
 * loaded collection of the template's actions.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum.Relatorio;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.Relatorio
{
    public class TemplateMap : ClassMap<Template>
    {
        public TemplateMap()
        {
            this.Schema("web");
            this.Table("TemplateRelatorio");
            this.Id(m => m.Codigo).GeneratedBy.Identity();
            this.Map(m => m.Descricao).Not.Nullable();
            this.Map(m => m.Ativo).Not.Nullable();

            // Inverse leaves writing CodigoTemplate to the action side's key reference.
            // AllDeleteOrphan deletes an action's row once it is removed from Acoes.
            this.HasMany(m => m.Acoes)
                .KeyColumn("CodigoTemplate")
                .Fetch.Select().LazyLoad().Inverse().Cascade.AllDeleteOrphan();
        }
    }
}
