/*
 * Maps ControleRoteirizadorNotaFiscalHistorico to its table with an identity key, a many-to-one
 * link to the parent ControleRoteirizadorNotaFiscal, and status, timestamp, note and event
 * columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorNotaFiscalHistoricoMap : ClassMap<ControleRoteirizadorNotaFiscalHistorico>
    {
        public ControleRoteirizadorNotaFiscalHistoricoMap()
        {
            Table("ControleRoteirizadorNotaFiscalHistorico");

            // Generator
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            // The parent is loaded lazily by its own select only when the property is first read,
            // so the session that loaded the history row must still be open then.
            References<ControleRoteirizadorNotaFiscal>(m => m.ControleRoteirizadorNotaFiscal, "IdControleRoteirizadorNotaFiscal").Fetch.Select().LazyLoad();

            Map(m => m.OidStatus, "OidStatus");
            Map(m => m.CriadoEm, "CriadoEm");
            Map(m => m.Observacao, "Observacao");
            Map(m => m.CodigoEventoRoteirizador, "CodigoEventoRoteirizador");
            Map(m => m.DescricaoEventoRoteirizador, "DescricaoEventoRoteirizador");
        }
    }
}
