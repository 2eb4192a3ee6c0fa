/*
 * Maps LogCarga onto table LogCargaFranquia with an identity key in column ID, and links each log
 * row to its Carga.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa.Franquia;

namespace GalraRo.Empresa.Franquia.Repositorios.Mapeamentos
{
    public class LogCargaMap : ClassMap<LogCarga>
    {
        public LogCargaMap()
        {
            Table("LogCargaFranquia");
            DynamicUpdate();

            Id(m => m.Codigo, "ID").GeneratedBy.Identity();

            Map(m => m.RUsuario);

            Map(m => m.CnpjFranquia);

            Map(m => m.Data);

            // The Carga is loaded by a separate select on first access, and a key with no matching
            // Carga gives null.
            this.References(m => m.Carga, "IDCargaFranquia")
               .LazyLoad()
               .NotFound
               .Ignore().Not.Nullable()
               .Fetch.Select();
        }
    }
}
