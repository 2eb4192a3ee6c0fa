/*
 * Maps CATEGORIA_R rows to Categoria, with a parent item link and two child collections that
 * cascade every change.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class CategoriaMap : FluentNHibernate.Mapping.ClassMap<Categoria>
    {
        public CategoriaMap()
        {
            Table("CATEGORIA_R");
            LazyLoad();
            DynamicUpdate();
            // Every query and collection load of Categoria adds this filter, so a row with OID 7
            // or below is never returned.
            Where("OID > 7");
            Cache.ReadWrite();

            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();
            Map(m => m.Nome, "NOME");
            Map(m => m.NomeInterno, "NOMEINTERNO");
            Map(m => m.Cid, "CID");
            Map(m => m.OidSuper, "RSUPER").ReadOnly();
            References(m => m.Item, "RSUPER").LazyLoad().Cascade.None().NotFound.Ignore().Fetch.Select();
            // All-delete-orphan removes any child taken out of Descendencias or Classificacao, and
            // saving or deleting the category does the same to its children.
            HasMany(m => m.Descendencias).KeyColumn("RSUB").LazyLoad().Fetch.Select().NotFound.Ignore().Cascade.AllDeleteOrphan();
            HasMany(m => m.Classificacao).KeyColumn("rCategoria").LazyLoad().Fetch.Select().NotFound.Ignore().Cascade.AllDeleteOrphan();
        }
    }
}
