/*
 * Maps a product's stock per branch and warehouse to ITEMDEPEST, keyed by product, branch code and
 * warehouse code together. Updates send only the columns that changed, and the entity loads as a
 * lazy proxy.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Estoque;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Estoque
{
    public class EstoqueProdutoDepositoMap : ClassMap<EstoqueProdutoDeposito>
    {
        public EstoqueProdutoDepositoMap()
        {
            #region Tabela Primária

            Table("ITEMDEPEST");

            #endregion

            #region Configuração

            DynamicUpdate();
            LazyLoad();

            CompositeId()
                .KeyReference(m => m.Produto, new[] { "CODPRO" })
                .KeyProperty(m => m.CodigoFilial, "FILIAL")
                .KeyProperty(m => m.CodigoDeposito, "DEPOSITO");
            #endregion

            #region Colunas

            // ID is outside the composite key and read-only, so NHibernate reads it but never
            // inserts or updates it, and its value has to come from the database.
            Map(m => m.Id, "ID").Not.Nullable().ReadOnly();

            Map(m => m.Quantidade, "QUANT");

            Map(m => m.EstoqueEstrategico, "ESTESTRATE");

            Map(m => m.PrecoEntrada, "PRECOENTR");

            Map(m => m.SaldoCusto, "SALDOCUST");

            Map(m => m.SaldoInicial, "SALDOINIC");

            #endregion    

            #region References
            
            // FILIAL and DEPOSITO are already written by the key, so these references stay
            // read-only. Filial matches on its Codigo rather than its id, while the warehouse
            // loads through an outer join.
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Deposito, "DEPOSITO").ReadOnly().LazyLoad().Fetch.Join();

            #endregion

        }
    }
}
