/*
 * Maps ADITIVO rows, each holding one value in a date, short text, long text or numeric column and
 * tied to an item and a definition.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class AditivoMap : FluentNHibernate.Mapping.ClassMap<Aditivo>
    {
        public AditivoMap()
        {
            Table("ADITIVO");
            
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();
            
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();
            Map(m => m.ValorDataHora, "DTVALOR").Nullable();
            Map(m => m.ValorTexto, "SVALOR");
            Map(m => m.ValorTextoLongo, "LSVALOR");
            Map(m => m.ValorNumerico, "NVALOR");
            // These are read-only copies of the foreign keys; inserts and updates set RITEM and
            // RDEFINICAO through the Item and DadoAdicional references below.
            Map(m => m.OidItem, "RITEM").ReadOnly();
            Map(m => m.OidDefinicao, "RDEFINICAO").ReadOnly();

            References(m => m.Item, "RITEM").LazyLoad().Fetch.Select();
            References(m => m.DadoAdicional, "RDEFINICAO").LazyLoad().Fetch.Select();
        }
    }
}
