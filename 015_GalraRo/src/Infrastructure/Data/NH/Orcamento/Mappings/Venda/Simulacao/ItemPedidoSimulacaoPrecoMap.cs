/*
 * Maps ItemPedidoSimulacaoPreco onto table ITEMCLISIMULACAOPRECO, with a database-identity ID.
 * Plain properties hold the CODPRO and RTIPOPESQUISA values. The Produto and TipoPesquisa
 * references read those same columns lazily without writing them.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Venda.SimulacaoPreco;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    public class ItemPedidoSimulacaoPrecoMap : ClassMap<ItemPedidoSimulacaoPreco>
    {
        public ItemPedidoSimulacaoPrecoMap()
        {
            Table("ITEMCLISIMULACAOPRECO");
            DynamicUpdate();
            LazyLoad();
            Cache.ReadWrite();
            // The ID comes from the database, so a new instance is inserted immediately on save.
            Id(x => x.Id).GeneratedBy.Identity().Column("ID");
            
            Map(x => x.NumeroPedido)
                .Column("NUMPED");
            Map(x => x.CodigoProduto)
                .Column("CODPRO");
            Map(x => x.OidItem)
                .Column("RITEM");
            Map(x => x.PrecoNfFornecedor)
                .Column("PRECONFFORNECEDOR");
            Map(x => x.PrecoVenda)
                .Column("PRECOVENDA");
            Map(x => x.ValorCusto)
                .Column("VALORCUSTO");
            Map(x => x.OidTipoPesquisa)
                .Column("RTIPOPESQUISA");
            Map(x => x.IdDespesa)
                .Column("RIDDESPESA");
            Map(x => x.Percentual)
                .Column("PERCENTUAL");
            Map(x => x.Valor)
                .Column("VALOR");

            // Produto has no NotFound.Ignore. A CODPRO with no matching row therefore raises an
            // error when the proxy is first used instead of yielding null.
            References(x => x.Produto, "CODPRO").LazyLoad().ReadOnly().Fetch.Select();
            // Read-only like the one above: RTIPOPESQUISA is written through OidTipoPesquisa.
            References(m => m.TipoPesquisa, "RTIPOPESQUISA").LazyLoad().ReadOnly().NotFound.Ignore().Cascade.None().Fetch.Select();
        }
    }
}
