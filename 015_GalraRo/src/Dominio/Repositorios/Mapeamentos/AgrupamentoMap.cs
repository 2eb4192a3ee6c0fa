/*
 * Maps AGRUPAMENTO rows, each pairing a group, a role and a value with an item, lazily loaded and
 * cached read-write.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class AgrupamentoMap : FluentNHibernate.Mapping.ClassMap<Agrupamento>
    {
        public AgrupamentoMap()
        {
            Table("AGRUPAMENTO");
            
            
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();
            
            Id(m => m.Codigo, "OID");
            Map(m => m.Grupo, "RGRUPO");
            Map(m => m.Papel, "RPAPEL");
            Map(m => m.Valor, "VALOR");

            // RITEM has no scalar mapping here, so the item link is read and written only through
            // this reference.
            References(m => m.Item, "RITEM").LazyLoad().Fetch.Select();
        }
    }
}
