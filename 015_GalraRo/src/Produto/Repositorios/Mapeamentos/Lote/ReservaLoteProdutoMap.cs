/*
 * Maps lot reservations to RESERVALOTE under a single ID key. Branch, order, product, lot, item
 * and order number are written as plain values, while the references over those columns are
 * read-only. Moving a reservation to another lot therefore means changing those values, not
 * LoteProduto. Updates send only the columns that changed.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class ReservaLoteProdutoMap : ClassMap<ReservaLoteProduto>
    {
        public ReservaLoteProdutoMap()
        {
            #region Tabela Primária

            Table("RESERVALOTE");

            #endregion

            #region Configuração

            DynamicUpdate();

            Id(m => m.Codigo, "ID");

            #endregion

            #region Colunas

            Map(m => m.FilialCodigo, "Filial");
            Map(m => m.PedidoNumero, "NumPed");
            Map(m => m.ProdutoCodigo, "CodPro");
            Map(m => m.LoteInterno, "LoteInterno");
            Map(m => m.ReservadoPor, "ReservadoPor");
            Map(m => m.ItemPedidoCodigo, "RItem");
            Map(m => m.NumeroOrdem, "numord");
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.QuantidadeConferido, "QtdConferido");
            // Uses the same validity lookup as LoteProdutoMap: the minimum controlevalidade in
            // itemfilest for this row's product and branch.
            Map(m => m.ControleValidade).Formula("(select min(i.controlevalidade) from itemfilest i where i.codpro = codpro and i.filial = filial)");

            #endregion

            #region References

            // The three columns follow LoteProdutoMap's key order: branch, product, internal lot.
            // A missing lot loads as null instead of raising an error.
            References(m => m.LoteProduto).Columns(new[] { "FILIAL", "CODPRO", "LOTEINTERNO" }).LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None();
            References(m => m.ItemPedido, "RITEM").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None();
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None();
            References(m => m.Estoque).Columns(new []{ "CODPRO", "FILIAL" }).LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select().Cascade.None();

            #endregion
        }
    }
}
