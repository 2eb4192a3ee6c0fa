/*
 * Maps integration-control entries to CONTROLEINTEGRACAO. Each entry holds the integration,
 * operation and status identifiers, the related primary keys, the dates and the error details. It
 * also holds an optional link to a master entry in the same table. IDs come from a database
 * identity column, so they are known only after insert.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Linq;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleIntegracaoMap : ClassMap<ControleIntegracao>
    {
        public ControleIntegracaoMap()
        {
            this.Table("CONTROLEINTEGRACAO");

            this.DynamicUpdate();

            this.Id(m => m.Id, "ID").GeneratedBy.Identity();
            this.Map(m => m.OidIntegracao, "OIDINTEGRACAO");
            this.Map(m => m.ChavePrimaria, "CHAVEPRIMARIA");
            this.Map(m => m.ChavePrimariaRelacionada, "CHAVEPRIMARIARELACIONADA");
            this.Map(m => m.OidOperacao, "OIDOPERACAO");
            this.Map(m => m.DataOperacao, "DATAOPERACAO");
            this.Map(m => m.OidStatus, "OIDSTATUS");
            this.Map(m => m.DataStatus, "DATASTATUS");
            this.Map(m => m.IdTipoErro, "IDTIPOERRO");
            this.Map(m => m.Observacao, "OBSERVACAO");
            // This is a self-reference: IDMESTRE points to another row of CONTROLEINTEGRACAO. It
            // is lazily loaded through a separate SELECT.
            this.References(m => m.ControleIntegracaoMestre, "IDMESTRE").LazyLoad().Fetch.Select();
        }
    }
}
