/*
 * Maps lot outputs to SAIDALOTE under a single ID key. Each column is written through a plain
 * value, and every reference is a read-only view over those values. Rows with Atualizado = 1 are
 * the ones LoteProdutoMap counts in a lot's outgoing total.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Lote;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Lote
{
    public class SaidaLoteProdutoMap : ClassMap<SaidaLoteProduto>
    {
        public SaidaLoteProdutoMap()
        {
            #region Tabela Primária

            Table("SAIDALOTE");

            #endregion

            #region Configuração

            Id(m => m.Codigo, "ID");
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.Atualizado, "ATUALIZADO");
            Map(m => m.LoteInterno, "LOTEINTERNO");
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.CodigoFilial, "FILIAL");
            Map(m => m.NumeroOrdem, "NumOrd");
            Map(m => m.CodigoItem, "RITEM");
            Map(m => m.CodigoItemPedido, "ITEMPEDIDO");
            Map(m => m.CodigoDeposito, "DEPOSITO");

            #endregion

            #region References

            // Branch, product and internal lot match LoteProdutoMap's key order, which the lot's
            // Saidas collection also uses.
            References(m => m.LoteProduto).Columns(new[] { "FILIAL", "CODPRO", "LOTEINTERNO" }).ReadOnly().LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.Produto, "CODPRO").ReadOnly().LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.ItemPedido, "ITEMPEDIDO").ReadOnly().LazyLoad().Fetch.Select();
            // Both invoice references read NUMORD, which is written through NumeroOrdem. Each
            // loads by its own select, and only when first touched.
            References(m => m.NotaFiscalSaida, "NUMORD").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.NotaFiscalEntrada, "NUMORD").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").ReadOnly().LazyLoad().Fetch.Select();


            #endregion
        }
    }
}
