/*
 * Maps EventoRoteirizador rows. Each row holds an identity key, the event's code, description and
 * date, the IdRomaneio, NumeroPedido, Remessa, NumeroCarga and OidCliente it refers to, driver and
 * photo details, five flag columns and a processing date. DynamicUpdate limits each UPDATE to the
 * columns that changed.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class EventoRoteirizadorMap : ClassMap<EventoRoteirizador>
    {
        public EventoRoteirizadorMap()
        {
            Table("EventoRoteirizador");
            DynamicUpdate();

            // With identity generation, the database assigns the Id, so NHibernate inserts the row
            // as soon as it is saved in order to learn the key.
            Id(m => m.Id, "Id").GeneratedBy.Identity();
            Map(m => m.IdRomaneio, "IdRomaneio");
            Map(m => m.CodigoEvento, "CodigoEvento");
            Map(m => m.DescricaoEvento, "DescricaoEvento");
            Map(m => m.NumeroPedido, "NumeroPedido");
            Map(m => m.Remessa, "Remessa");
            Map(m => m.DataEvento, "DataEvento");
            Map(m => m.IdInternoEventoRoteirizador, "IdInternoEventoRoteirizador");
            Map(m => m.LinkFotoCanhotoNF, "LinkFotoCanhotoNF");
            Map(m => m.CodigoMotivoDevolucao, "CodigoMotivoDevolucao");
            Map(m => m.NumeroCarga, "NumeroCarga");
            Map(m => m.OidCliente, "OidCliente");
            Map(m => m.ObservacaoMotorista, "ObservacaoMotorista");
            // The five flag columns from here down are mapped with no defaults or constraints, so
            // their stored values come entirely from the entity.
            Map(m => m.AdicionarHistoricoExpedicao, "AdicionarHistoricoExpedicao");
            Map(m => m.AtualizarCanhotoNotaFiscal, "AtualizarCanhotoNotaFiscal");
            Map(m => m.AdicionarOcorrenciaSAM, "AdicionarOcorrenciaSAM");
            Map(m => m.ConfirmarEntregaExpedicao, "ConfirmarEntregaExpedicao");
            Map(m => m.AdicionarControleRoteirizadorNotaFiscal, "AdicionarControleRoteirizadorNotaFiscal");
            // Because of DynamicUpdate, setting only DataProcessamento on a loaded event issues an
            // UPDATE of that single column.
            Map(m => m.DataProcessamento, "DataProcessamento");
        }
    }
}
