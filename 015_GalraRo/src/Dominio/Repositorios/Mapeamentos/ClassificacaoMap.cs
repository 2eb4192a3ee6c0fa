/*
 * Maps Classificacao to CLASSIFICACAO; each row has an assigned OID and links an Item in RITEM to
 * a Categoria in RCATEGORIA.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class ClassificacaoMap : ClassMap<Classificacao>
    {
        public ClassificacaoMap()
        {
            Table("CLASSIFICACAO");

            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();
            
            // Both references load lazily by a separate SELECT on first access rather than by a
            // join.
            References(m => m.Item, "RITEM")
                .LazyLoad().Fetch.Select();

            References(m => m.Categoria, "RCATEGORIA")
                .LazyLoad().Fetch.Select();
        }
    }
}
