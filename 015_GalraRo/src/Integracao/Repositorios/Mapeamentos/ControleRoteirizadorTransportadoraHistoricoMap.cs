/*
 * Maps ControleRoteirizadorTransportadoraHistorico, a record of a status with its date and a note,
 * attached to a ControleRoteirizadorTransportadora.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorTransportadoraHistoricoMap : ClassMap<ControleRoteirizadorTransportadoraHistorico>
    {
        public ControleRoteirizadorTransportadoraHistoricoMap()
        {
            Table("ControleRoteirizadorTransportadoraHistorico");

            // Generator
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            // The parent is fetched lazily with its own select on first access, which needs the
            // session that loaded this row to still be open.
            References<ControleRoteirizadorTransportadora>(m => m.ControleRoteirizadorTransportadora, "IdControleRoteirizadorTransportadora").Fetch.Select().LazyLoad();

            Map(m => m.OidStatus, "OidStatus");
            Map(m => m.DataStatus, "DataStatus");
            Map(m => m.Observacao, "Observacao");
        }
    }
}
