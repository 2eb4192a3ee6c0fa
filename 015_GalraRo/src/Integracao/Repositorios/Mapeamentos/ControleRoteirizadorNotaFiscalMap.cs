/*
 * Maps ControleRoteirizadorNotaFiscal with an identity key, status and timestamp columns, the JSON
 * that was sent, and the returned romaneio and event ids. There is one row per IdItemNotaFiscal.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorNotaFiscalMap : ClassMap<ControleRoteirizadorNotaFiscal>
    {
        public ControleRoteirizadorNotaFiscalMap()
        {
            Table("ControleRoteirizadorNotaFiscal");
            // With DynamicUpdate, UPDATE statements include only the columns that changed, so
            // saving a status change does not rewrite the large JSON column.
            DynamicUpdate();

            // Generator
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            Map(m => m.NumeroOrdem, "NumeroOrdem");
            // Unique adds a constraint allowing at most one row per IdItemNotaFiscal when the
            // schema is generated from this mapping.
            Map(m => m.IdItemNotaFiscal, "IdItemNotaFiscal").Unique();
            Map(m => m.CriadoEm, "CriadoEm");
            Map(m => m.OidStatus, "OidStatus");
            Map(m => m.AtualizadoEm, "AtualizadoEm");
            Map(m => m.Observacao, "Observacao");
            // StringClob (unlimited text) keeps the sent JSON from being truncated to the
            // default string length.
            Map(m => m.JsonEnviadoRoteirizador, "jsonEnviadoRoteirizador").CustomType("StringClob");
            Map(m => m.IDRomaneioRoteirizador, "IDRomaneioRoteirizador");
            Map(m => m.CodigoEventoRoteirizador, "CodigoEventoRoteirizador");
            Map(m => m.IdEventoRoteirizador, "IdEventoRoteirizador");
        }        
    }
}
