/*
 * Maps the AREAVENCAD table to AreaVenda, with the AREAVEND column as the key and DESCR as the
 * name.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class AreaVendaMap : FluentNHibernate.Mapping.ClassMap<AreaVenda>
    {
        public AreaVendaMap()
        {
            Table("AREAVENCAD");
            
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();
            
            Id(m => m.Codigo, "AREAVEND");
            Map(m => m.Nome, "DESCR");

        }
    }
}
