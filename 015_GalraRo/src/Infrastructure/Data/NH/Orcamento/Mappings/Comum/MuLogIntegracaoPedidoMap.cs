/*
 * Maps MULOGPEDIDOSITE rows to MuLogIntegracaoPedido, each recording order numbers, platform,
 * operation, status, station and web-service user at a date. The database assigns ID, and updates
 * send only changed columns.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Comum;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Comum
{
    public class MuLogIntegracaoPedidoMap : ClassMap<MuLogIntegracaoPedido>
    {
        public MuLogIntegracaoPedidoMap()
        {
            Table("MULOGPEDIDOSITE");
            DynamicUpdate();
            Id(p => p.Id, "ID").GeneratedBy.Identity();

            Map(p => p.NumeroPedidoECommerce, "NUMPEDECOMMERCE");
            Map(p => p.NumeroPedido, "NUMPED");
            Map(p => p.Data, "DATA");
            Map(p => p.OidPlataforma, "RPLATAFORMA");
            Map(p => p.Operacao, "OPERACAO");
            Map(p => p.Status, "STATUS");
            Map(p => p.Estacao, "ESTACAO");
            Map(p => p.UsuarioWS, "USUARIOWS");
        }
    }
}
