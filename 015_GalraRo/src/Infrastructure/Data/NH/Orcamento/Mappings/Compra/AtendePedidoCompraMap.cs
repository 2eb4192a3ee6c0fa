/*
 * Maps each ATENDEPEDIDOCOMPRA row to AtendePedidoCompra with a database-generated key. Each row
 * holds invoice-side and order-side quantities, prices and costs side by side. The order number,
 * invoice number, item codes and product code are plain columns that the entity writes itself. Two
 * read-only lazy references reuse those same columns to reach the order item and the invoice item.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Compra;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra
{
    public class AtendePedidoCompraMap : ClassMap<AtendePedidoCompra>
    {
        public AtendePedidoCompraMap()
        {
            Table("ATENDEPEDIDOCOMPRA");
            // Each UPDATE carries only the changed columns, so saving after editing one field
            // leaves the other columns in the row as they are.
            DynamicUpdate();
            LazyLoad();


            Id(x => x.Oid).GeneratedBy.Identity().Column("OID");

            #region Mapas

            Map(x => x.Tipo).Column("TIPO").Precision(10);
            Map(x => x.NumeroOrdemNota).Column("NUMERONOTA").Precision(10);
            Map(x => x.ItemNota).Column("ITEMNOTA").Length(5);
            Map(x => x.NumeroPedidoCompra).Column("NUMEROPEDIDO").Precision(10);
            Map(x => x.ItemPedido).Column("ITEMPEDIDO").Length(5);
            Map(x => x.CodigoProduto).Column("CODPRO").Length(5);
            Map(x => x.Unidade).Column("UNIDADE").Length(3);
            Map(x => x.Ocorrencia).Column("OCORRENCIA").Length(254);
            Map(x => x.CodigoSenha).Column("CODSEN").Length(5);
            Map(x => x.Processado).Column("PROCESSADO");
            // Precision 18 with scale 3 keeps three decimals and up to 15 integer digits, e.g.
            // 1234.567. The prices and costs below keep four decimals.
            Map(x => x.QuantidadeNota).Column("QUANTIDADENOTA").Precision(18).Scale(3);
            Map(x => x.QuantidadePedido).Column("QUANTIDADEPEDIDO").Precision(18).Scale(3);
            Map(x => x.PrecoNota).Column("PRECONOTA").Precision(20).Scale(4);
            Map(x => x.PrecoPedido).Column("PRECOPEDIDO").Precision(20).Scale(4);
            Map(x => x.CustoNota).Column("CUSTONOTA").Precision(20).Scale(4);
            Map(x => x.CustoPedido).Column("CUSTOPEDIDO").Precision(20).Scale(4);

            #region Referencias

            // ReadOnly stops this reference from writing NUMEROPEDIDO and CODPRO, which the scalar
            // maps above already write. NotFound.Ignore gives null instead of throwing when no
            // matching item exists.
            References(m => m.ItemPedidoCompra)
              .Columns("NUMEROPEDIDO", "CODPRO").ReadOnly()
              .LazyLoad()
              .Fetch.Select()
              .Cascade.None()
              .NotFound.Ignore();


            References(m => m.ItemNotaFiscalEntrada)
              .Columns("NUMERONOTA", "ITEMNOTA").ReadOnly()
              .LazyLoad()
              .Fetch.Select()
              .Cascade.None()
              .NotFound.Ignore();

            #endregion


            #endregion
        }
    }
}
