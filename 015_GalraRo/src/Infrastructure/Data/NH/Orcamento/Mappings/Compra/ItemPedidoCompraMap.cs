using FluentNHibernate.Mapping;
using Entity = GalraRo.Domain.Orcamento.Entities.Compra;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Compra
{
    /// <summary>
    /// Maps a purchase-order item onto ITEMFORCAD. The row is identified by order number plus
    /// product code, so one order can hold each product only once.
    /// </summary>
    public class ItemPedidoCompraMap : ClassMap<Entity.ItemPedidoCompra>
    {
        public ItemPedidoCompraMap()
        {
            Table("ITEMFORCAD");

            // Dynamic update sends only changed columns, so an UPDATE leaves columns this class
            // never set untouched.
            DynamicUpdate();
            LazyLoad();

            // Composite key classes in NHibernate need Equals and GetHashCode overridden over both
            // key properties, or the session cannot match loaded rows to instances.
            CompositeId()
                .KeyProperty(x => x.NumeroPedido, "NUMPED")
                .KeyProperty(x => x.CodigoProduto, "CODPRO");


            // The database fills ID itself. It is never written on insert or update and is read
            // back after each save, so it is not the key.
            Map(x => x.Id)
                .Column("ID")
                .Not.Nullable()
                .Generated.Always()
                .CustomSqlType("INTEGER AUTOINCREMENT")
                .Not.Insert()
                .Not.Update();

            Map(x => x.Item)
                .Column("Item")
                .Length(5);

            Map(x => x.DV)
                .Column("dv")
                .Not.Nullable()
                .Length(1);

            // Precision 13, scale 3 allows up to 10 integer digits, for example 1234567890.123.
            // The received and cancelled quantities use the same range.
            Map(x => x.Quantidade)
                .Column("quant")
                .Not.Nullable()
                .Precision(13)
                .Scale(3);

            Map(x => x.Unidade)
                .Column("unid")
                .Not.Nullable()
                .Length(3);

            // Unit prices keep 5 decimals, for example 12.34567, while money totals such as
            // valoripi keep 2.
            Map(x => x.Preco)
                .Column("preco")
                .Not.Nullable()
                .Precision(18)
                .Scale(5);

            Map(x => x.ValorIPI)
                .Column("valoripi")
                .Not.Nullable()
                .Precision(15)
                .Scale(2);

            Map(x => x.AliquotaIPI)
                .Column("aliqipi")
                .Not.Nullable()
                .Precision(6)
                .Scale(2);

            Map(x => x.QuantidadeRecebida)
                .Column("quantrec")
                .Not.Nullable()
                .Precision(13)
                .Scale(3);

            Map(x => x.PrevisaoRecebimento)
                .Column("dtprevrec");

            Map(x => x.CodigoFilial)
                .Column("filial")
                .Not.Nullable()
                .Length(2);

            Map(x => x.NumeroOrdemNota)
                .Column("numord")
                .Not.Nullable()
                .Precision(10);

            Map(x => x.ValorDesconto)
                .Column("valdesc")
                .Not.Nullable()
                .Precision(15)
                .Scale(2);

            Map(x => x.DataPedido)
                .Column("dtpedido");

            Map(x => x.TaxaEmbalagem)
                .Column("txembal")
                .Not.Nullable()
                .Precision(5)
                .Scale(2);

            Map(x => x.TaxaSubstuicaoPedido)
                .Column("txsubst")
                .Not.Nullable()
                .Precision(5)
                .Scale(2);

            Map(x => x.DescontoUnitario)
                .Column("descunit")
                .Not.Nullable()
                .Precision(18)
                .Scale(5);

            Map(x => x.PrecoBase)
                .Column("precobas")
                .Not.Nullable()
                .Precision(18)
                .Scale(5);

            Map(x => x.ValorICMS)
                .Column("valoricms")
                .Not.Nullable()
                .Precision(15)
                .Scale(2);

            Map(x => x.AliquotaICMS)
                .Column("aliqicms")
                .Not.Nullable()
                .Precision(6)
                .Scale(2);

            Map(x => x.Referencia)
                .Column("referencia")
                .Not.Nullable()
                .Length(15);

            Map(x => x.DescontoComercial)
                .Column("desccomer")
                .Not.Nullable()
                .Precision(6)
                .Scale(2);

            Map(x => x.DescontoFinanceiro)
                .Column("descfinan")
                .Not.Nullable()
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualDesconto)
                .Column("perdesc")
                .Not.Nullable()
                .Precision(6)
                .Scale(2);

            // The unit conversion factor keeps 8 decimals, so a value such as 0.00083333 is stored
            // without rounding to zero.
            Map(x => x.FatorConversaoUnidade)
                .Column("faconv")
                .Not.Nullable()
                .Precision(15)
                .Scale(8);

            Map(x => x.QuantidadeCancelada)
                .Column("quantcan")
                .Not.Nullable()
                .Precision(13)
                .Scale(3);

            // int.MaxValue length makes NHibernate treat the column as large text rather than a
            // bounded string.
            Map(x => x.TextoTecnico)
                .Column("TextoTecnico")
                .Length(int.MaxValue);

            Map(x => x.PrecoLista)
                .Column("PrecoLista")
                .Precision(18)
                .Scale(5);

            Map(x => x.PrecoCusto)
                .Column("PrecoCusto")
                .Precision(18)
                .Scale(5);

            Map(x => x.PrecoUnitarioFinal)
                .Column("PRECOUNITFINAL")
                .Precision(18)
                .Scale(5);

            Map(x => x.LiberacaoCompraProdutoBloqueado)
                .Column("libprobloq")
                .Length(3);

            Map(x => x.ValorSubstituicaoTributaria)
                .Column("VALSUBSTRI")
                .Precision(15)
                .Scale(5);

            Map(x => x.ValorSubstituicaoTributariaAntecipada)
                .Column("VALTRIBANTECIPADA")
                .Precision(15)
                .Scale(5);

            Map(x => x.BaseICMS)
                .Column("BASEICMS")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualICMS)
                .Column("PERCICMS")
                .Precision(6)
                .Scale(2);

            Map(x => x.PercentualSubstituicaoTributaria)
                .Column("PERCSUBSTRI")
                .Precision(6)
                .Scale(2);

            // This collection is read-only from this side and is never saved through the item.
            // Rows whose NUMEROPEDIDO is 0 or below, or equal to 7, are filtered out on load.
            HasMany(x => x.AtendePedidoCompra)
                .Table("AtendePedidoCompra")
                .KeyColumns.Add("NUMEROPEDIDO", "CODPRO")
                .Where("NUMEROPEDIDO > 0 and NUMEROPEDIDO != 7")
                .LazyLoad()
                .NotFound.Ignore()
                .Fetch.Select()
                .ReadOnly();
        }
    }
}
