/*
 * Maps HistoricoPedido to the HistoricoPedido table as a flat row of scalar columns, with no
 * references to other entities, so a history row is loaded without touching the order it
 * describes.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Venda;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class HistoricoPedidoMap : ClassMap<HistoricoPedido>
    {
        public HistoricoPedidoMap()
        {
            Table("HistoricoPedido");

            // With DynamicUpdate, an UPDATE lists only the columns whose values changed since
            // load.
            DynamicUpdate();

            // Assigned means NHibernate never generates Oid; the caller must set it before saving.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();
            Map(m => m.Data, "DATA");
            Map(m => m.SituacaoConferencia, "SITCONF");
            Map(m => m.Historico, "HISTORICO");
            // SITVEN is read and written through the custom TypeUserType for Comum.SituacaoVenda,
            // not NHibernate's default enum handling.
            Map(m => m.SituacaoVenda, "SITVEN").CustomType<TypeUserType<Comum.SituacaoVenda>>();
            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.NumeroPedido, "NUMPED");
            Map(m => m.OidUsuario, "USUARIO");
            Map(m => m.CodigoVendedor, "CODVEND");
            Map(m => m.CodigoSenha, "CODSEN");
            Map(m => m.TipoLiberacao, "TIPOLIB");
            Map(m => m.Reserva, "RESERVA");
        }

    }
}
