/*
 * Maps TipoOperacaoInterferencia onto TPOINTERFERENCIA, holding a value for each pair of operation
 * type and integration.
 */
using GalraRo.Entidades.Comum;
using FluentNHibernate.Mapping;

namespace GalraRo.Dominio.Repositorios.Mapeamentos.TpO
{
    public class TipoOperacaoInterferenciaMap : ClassMap<TipoOperacaoInterferencia>
    {
        public TipoOperacaoInterferenciaMap()
        {
            Table("TPOINTERFERENCIA");
            Id(m => m.Oid).Column("OID");

            Map(m => m.Valor).Column("VALOR");

			// The raw keys are read-only because RTPO and RTPOINTEGRACAO are also written through
			// the references below, and NHibernate rejects a column mapped twice as writable.
			Map(m => m.OidTpo).Column("RTPO").ReadOnly();
			Map(m => m.OidTpoIntegracao).Column("RTPOINTEGRACAO").ReadOnly();

            References(m => m.TipoOperacao, "RTPO").LazyLoad().Fetch.Select();
            References(m => m.Integracao, "RTPOINTEGRACAO").LazyLoad().Fetch.Select();
        }
    }
}
