/*
 * Maps DadoAdicional to DADOADICIONAL with lazy proxies, read-write caching and updates limited to
 * changed columns. Item and Tipo are references, with read-only scalar copies of their columns,
 * plus a read-only Aditivos collection.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class DadoAdicionalMap : ClassMap<DadoAdicional>
    {
        public DadoAdicionalMap()
        {
            Table("DADOADICIONAL");
            DynamicUpdate();

            LazyLoad();
            Cache.ReadWrite();

            Id(m => m.Codigo, "OID");

            Map(m => m.Valor, "VALOR");
            // RITEM and RTIPO are written through the Item and Tipo references. OidItem and
            // OidTipo are read-only so each column appears only once in INSERT and UPDATE.
            Map(m => m.OidItem, "RITEM").ReadOnly();
            Map(m => m.OidTipo, "RTIPO").ReadOnly();
            // Restricao, Maximo and Padrao are loaded but never written back by NHibernate, even
            // when changed in memory.
            Map(m => m.Restricao, "Restricao").ReadOnly();
            Map(m => m.Maximo, "Maximo").ReadOnly();
            Map(m => m.Padrao, "Padrao").ReadOnly();

            // Aditivos holds the rows whose RDEFINICAO equals this OID. They are fetched by a
            // separate SELECT on first access.
            HasMany(m => m.Aditivos)
                .KeyColumn("RDEFINICAO")
                .LazyLoad().ReadOnly()
                .Fetch.Select();

            References(m => m.Item, "RITEM").LazyLoad().Fetch.Select();
            References(m => m.Tipo, "RTIPO").LazyLoad().Fetch.Select();
        }
    }
}
