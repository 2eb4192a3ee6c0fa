/*
 * Maps ControleRoteirizadorPedido with an identity key, status columns, the JSON that was sent, a
 * three-column unique key and a read-only collection of its history rows.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorPedidoMap : ClassMap<ControleRoteirizadorPedido>
    {
        public ControleRoteirizadorPedidoMap()
        {
            Table("ControleRoteirizadorPedido");
            // Only changed columns are written on update, so a status change leaves
            // JsonEnviadoRoteirizador out of the statement.
            DynamicUpdate();

            Id(m => m.Id, "Id").GeneratedBy.Identity();

            Map(m => m.CriadoEm, "CriadoEm");
            Map(m => m.OidStatus, "OidStatus");
            Map(m => m.DataStatus, "DataStatus");
            Map(m => m.IdRomaneioRoteirizador, "IDRomaneioRoteirizador");
            // StringClob (unlimited text) keeps the sent JSON from being truncated to the
            // default string length.
            Map(m => m.JsonEnviadoRoteirizador, "JsonEnviadoRoteirizador").CustomType("StringClob");
            Map(m => m.Observacao, "Observacao");
            // NumeroPedido, Remessa and IdItemPedido share one named unique key. The three
            // together must be unique, not each one alone: two rows with the same NumeroPedido but
            // different Remessa are allowed.
            Map(m => m.NumeroPedido, "NumeroPedido").UniqueKey("IDX_UNIQUE_ControleRoteirizadorPedido");
            Map(m => m.Remessa, "Remessa").UniqueKey("IDX_UNIQUE_ControleRoteirizadorPedido");
            Map(m => m.IdItemPedido, "IdItemPedido").UniqueKey("IDX_UNIQUE_ControleRoteirizadorPedido");

            // ReadOnly maps the collection as immutable. History rows are written through the
            // ControleRoteirizadorPedidoHistorico mapping, whose reference uses this key column,
            // and are read here by a separate select.
            HasMany<ControleRoteirizadorPedidoHistorico>(m => m.Historicos)
                .KeyColumn("IdControleRoteirizadorPedido")
                .ReadOnly()
                .Fetch.Select();
        }
    }
}
