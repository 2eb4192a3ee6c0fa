/*
 * Maps integration-control history rows to CONTROLEINTEGRACAOHISTORICO. Each row links to its
 * parent control entry and records a status, a date, an error type and a note.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Linq;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleIntegracaoHistoricoMap : ClassMap<ControleIntegracaoHistorico>
    {
        public ControleIntegracaoHistoricoMap()
        {
            this.Table("CONTROLEINTEGRACAOHISTORICO");

            // DynamicUpdate makes NHibernate's UPDATE statements include only the columns that
            // changed.
            this.DynamicUpdate();

            this.Id(m => m.Id, "ID").GeneratedBy.Identity();
            // The parent control is proxied and loaded by a separate SELECT the first time it is
            // accessed.
            this.References(m => m.ControleIntegracao, "IDCONTROLEINTEGRACAO").LazyLoad().Fetch.Select();
            this.Map(m => m.OidStatus, "OIDSTATUS");
            this.Map(m => m.DataStatus, "DATASTATUS");
            this.Map(m => m.IdTipoErro, "IDTIPOERRO");
            this.Map(m => m.Observacao, "OBSERVACAO");
        }
    }
}
