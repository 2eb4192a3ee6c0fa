using System.Linq;

using GalraRo.Entidades.Fiscal;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Produto.Lote;

using Spring.Data.NHibernate;

using NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;
using GalraRo.Domain.Orcamento.Entities.Compra;


namespace GalraRo.Fiscal.Repositorios.NH.Mapeamentos.NotaFiscal.Entrada
{
    public class ItemNotaFiscalEntradaMap : ClassMap<ItemNotaFiscalEntrada>
    {
        #region Construtor

        public ItemNotaFiscalEntradaMap()
        {
            Table("ITNFENTCAD");

            DynamicUpdate();

            // Rows are keyed by the invoice reference in NUMORD plus the item number in ITEM, so
            // the same item number may repeat across different invoices.
            CompositeId().KeyReference(m => m.NotaFiscal, "NUMORD").KeyProperty(m => m.Codigo, "ITEM");

            // NUMORD is already written through the composite key, so this second mapping must
            // stay read-only or NHibernate would emit the column twice.
            Map(m => m.NumeroOrdemNota, "NUMORD").ReadOnly();

            // The database fills ID itself, so NHibernate never writes it and reads it back after
            // insert or update.
            Map(m => m.Id, "ID").Not.Nullable().Precision(10).Generated.Always().CustomSqlType("INTEGER AUTOINCREMENT").Not.Insert().Not.Update();
            Map(m => m.DescontoTotal, "VALDESC");
            Map(m => m.Preco, "PRECO");
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.PrecoTotal, "PRECOTOTAL");
            Map(m => m.UnidadeMedida, "UNIDADE");
            Map(m => m.ValorIPI, "VALORIPI");
            Map(m => m.NumeroPedidoCompra, "NUMPED");

            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.CodProduto, "CODPRO");
            Map(m => m.DigitoVerificadorProduto, "DV");
            Map(m => m.ReferenciaProduto, "CODINTERNO");
            Map(m => m.AtualizaEstoque, "ATUAITEM");

            Map(m => m.FatorConversao, "FACONV");
            Map(m => m.CustoVenda).Column("custven").Precision(15).Scale(5);
            Map(m => m.DataChegada).Column("dtcheg");

            // Computed per row from the complement table matched on NUMORD and ITEM, so it is
            // never saved; with no matching row the value is null, and a null column gives 0.
            Map(m => m.ValorIcms).Formula("(SELECT top 1 ISNULL(I.ValorIcms,0) FROM ITNFENTCOMPLEMENTO I WHERE I.NUMORD = NUMORD AND I.ITEM = ITEM )");

            Map(m => m.CodigoTributario, "CT");
            Map(m => m.NumeroNota, "NUMNOTA");

            // Joins on the pair NUMPED and CODPRO and skips order numbers that are zero or below,
            // or equal to 7; missing rows are ignored rather than throwing.
            HasMany(x => x.ItensPedidoCompra).Table("ITEMFORCAD").KeyColumns.Add("NUMPED", "CODPRO").Where(@"NUMEROPEDIDO > 0 and NUMEROPEDIDO != 7").ReadOnly().LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Produto, "CODPRO").LazyLoad().ReadOnly().Fetch.Select();

            // CFO, CF and CM are read only here; a dangling code yields a null reference instead
            // of an exception.
            References(m => m.Cfop, "CFO").Not.Insert().Not.Update().LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.ClassificacaoFiscal, "CF").Not.Insert().Not.Update().LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.MensagemFiscal, "CM").Not.Insert().Not.Update().LazyLoad().NotFound.Ignore().Fetch.Select();
            References(m => m.NotaDevolvida, "NumordDev").LazyLoad().Fetch.Select();

            // Reservations and batches are owned by the other side (inverse), but deleting the
            // item also deletes them; the batch set keeps only rows with positive quantity.
            HasMany(x => x.ReservaLotes).KeyColumns.Add("NUMORD", "RITEM").ReadOnly().Cascade.Delete().LazyLoad().Fetch.Select().Inverse();
            HasMany(x => x.Lotes).KeyColumns.Add("NUMORD", "RITEM").Where("QUANT > 0").ReadOnly().Cascade.Delete().LazyLoad().Fetch.Select().Inverse();
        }

        #endregion

    }
}
