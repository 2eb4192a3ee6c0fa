/*
 * Maps TipoOperacaoIntegracao onto TPOINTEGRACAO as an OID key and an internal name, with no
 * caching or filters.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.TpO
{
    public class TipoOperacaoIntegracaoMap : ClassMap<TipoOperacaoIntegracao>
    {
        public TipoOperacaoIntegracaoMap()
        {
            Table("TPOINTEGRACAO");
            Id(m => m.Oid).Column("OID");
            Map(m => m.NomeInterno).Column("NOMEINTERNO");
        }
    }
}
