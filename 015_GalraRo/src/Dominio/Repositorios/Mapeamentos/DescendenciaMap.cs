/*
 * Maps Descendencia to DESCENDENCIA, each row linking a CategoriaSuperior in RSUPER to a
 * CategoriaInferior in RSUB. Both load lazily by separate SELECT.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class DescendenciaMap : ClassMap<Descendencia>
    {
        public DescendenciaMap()
        {
            Table("DESCENDENCIA");

            Id(m => m.Codigo, "OID");

            References(m => m.CategoriaSuperior, "RSUPER")
             .LazyLoad().Fetch.Select();

            References(m => m.CategoriaInferior, "RSUB")
                .LazyLoad().Fetch.Select();
        }
    }
}
