using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Venda.SimulacaoPreco;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda.Simulacao
{
    /// <summary>
    /// The key comes from a database identity column, so Id is set only after the insert.
    /// </summary>
    public class ItemPedidoSimulacaoPrecoMap : ClassMap<ItemPedidoSimulacaoPreco>
    {
        public ItemPedidoSimulacaoPrecoMap()
        {
            Table("ITEMCLISIMULACAOPRECO");
            DynamicUpdate();
            LazyLoad();
            Cache.ReadWrite();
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

            // CODPRO is written through CodigoProduto only. Produto is read-only, so assigning a
            // different product object does not change the stored code.
            References(x => x.Produto, "CODPRO").LazyLoad().ReadOnly().Fetch.Select();
            // This reference is not marked read-only, unlike the one above. RTIPOPESQUISA is also
            // mapped as OidTipoPesquisa, so both properties write the same column.
            References(m => m.TipoPesquisa, "RTIPOPESQUISA ").LazyLoad().NotFound.Ignore().Cascade.None().Fetch.Select();
        }
    }
}
