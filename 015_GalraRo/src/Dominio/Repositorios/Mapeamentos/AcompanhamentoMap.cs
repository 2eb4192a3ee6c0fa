/*
 * Maps follow-up records onto the ACOMPANHAMENTO table, with lazy proxies, a read-write
 * second-level cache and updates that send only changed columns.
 */
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos  { 

    public class AcompanhamentoMap : FluentNHibernate.Mapping.ClassMap<Acompanhamento>
    {
        public AcompanhamentoMap()
        {
            Table("ACOMPANHAMENTO");
            
            
            LazyLoad();
            Cache.ReadWrite();
            DynamicUpdate();
            
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Map(m => m.Data, "DATA");
            Map(m => m.Observacao, "OBSERVACAO");
            Map(m => m.OidTipo, "RTIPO");
            Map(m => m.OidUsuario, "RUSUARIO");
            Map(m => m.OidItem, "RITEM");
            Map(m => m.Situacao, "SITUACAO");
            Map(m => m.ProximoContato, "PROXIMOCONTATO");

            // RUSUARIO and RTIPO are already mapped as plain ids above, so these references are
            // read-only and the row is written through OidUsuario and OidTipo. A dangling id gives
            // null rather than an error.
            References(m => m.Usuario, "RUSUARIO").NotFound.Ignore().ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.TipoAcompanhamento, "RTIPO").NotFound.Ignore().ReadOnly().LazyLoad().Fetch.Select();
        }
    }
}
