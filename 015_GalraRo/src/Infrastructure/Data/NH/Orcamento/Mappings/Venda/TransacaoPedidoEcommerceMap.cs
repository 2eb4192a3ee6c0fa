/*
 * Maps TransacaoPedidoEcommerce to TRANSACAO_PEDIDO_ECOMMERCE, storing the transaction's values,
 * dates and codes for an order, plus a lazy link to one installment.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Venda;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda
{
    public class TransacaoPedidoEcommerceMap : ClassMap<TransacaoPedidoEcommerce>
    {
        public TransacaoPedidoEcommerceMap()
        {
            Table("TRANSACAO_PEDIDO_ECOMMERCE");

            // The database generates Id, so NHibernate has to insert the row at save time to learn
            // the key.
            Id(x => x.Id, "ID").GeneratedBy.Identity();
            Map(x => x.NumeroPedido).Column("NUMPED").Not.Nullable();
            Map(x => x.OidIdentificacao).Column("OIDIDENTIFICACAO");
            Map(x => x.IdentificacaoEcommerce).Column("IDENTIFICACAO_ECOMMERCE");
            Map(x => x.Valor).Column("VALOR");
            Map(x => x.DataPagamento).Column("DTPAGAMENTO");
            Map(x => x.NumeroParcelas).Column("NUMPARC");
            Map(x => x.ValorParcelas).Column("VALORPARC");
            Map(x => x.NSU).Column("NSU");
            Map(x => x.Autorizacao).Column("AUTORIZACAO");
            Map(x => x.CodigoBarras).Column("CODIGOBARRA");
            Map(x => x.NossoNumero).Column("NOSSONUMERO");
            Map(x => x.DataVencimento).Column("DTVENCIMENTO");
            // rItemPrevCli points at an installment row. NotFound.Ignore gives null when that row
            // is missing, and Cascade.None means saving or deleting a transaction never saves or
            // deletes the installment.
            References(x => x.Parcela, "rItemPrevCli").LazyLoad().NotFound.Ignore().Cascade.None().Fetch.Select();
        }
    }
}
