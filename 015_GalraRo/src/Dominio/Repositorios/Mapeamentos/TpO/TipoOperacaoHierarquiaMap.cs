/*
 * Maps ancestor and descendant pairs of operation types in DESCENDENCIATPO, keyed by the pair of
 * RSUPER and RSUB, with a level column.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.TpO
{
    public class TipoOperacaoHierarquiaMap : ClassMap<TipoOperacaoHierarquia>
    {
        public TipoOperacaoHierarquiaMap()
        { 
            this.Table("DESCENDENCIATPO");

            // With a composite id, NHibernate needs the entity to override Equals and GetHashCode
            // over both key references.
            CompositeId().KeyReference(x => x.TipoOperacaoAscendente, "RSUPER").KeyReference(x => x.TipoOperacaoDescendente, "RSUB");

            this.Map(m => m.Nivel).Column("NIVEL");
        }
    }
}
