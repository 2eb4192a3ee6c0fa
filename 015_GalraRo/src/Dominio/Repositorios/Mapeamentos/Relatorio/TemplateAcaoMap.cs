/*
 * Maps the TemplateAcao entity, which pairs a report template with an action, onto the
 * web.TemplateRelatorioAcao table.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum.Relatorio;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.Relatorio
{
    public class TemplateAcaoMap : ClassMap<TemplateAcao>
    {
        public TemplateAcaoMap()
        {
            this.Schema("web");
            this.Table("TemplateRelatorioAcao");
            // Updates send only the columns whose values changed since the entity was loaded.
            this.DynamicUpdate();
            // A row is identified by its template and action together, stored as their keys in
            // CodigoTemplate and CodigoAcao.
            this.CompositeId()
                .KeyReference(m => m.Template, "CodigoTemplate")
                .KeyReference(m => m.Acao, "CodigoAcao");

            this.Map(m => m.Padrao);

            this.References(m => m.Filial, "Filial").Fetch.Select().LazyLoad();
        }
    }
}
