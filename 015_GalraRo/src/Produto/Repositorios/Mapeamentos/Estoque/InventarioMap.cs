/*
 * Maps collector inventory readings to INVENTARIOCOLETOR. A row is identified by reading, branch,
 * product, physical location text and internal lot together, so changing any of these addresses a
 * different row. Updates send only the columns that changed.
 */
using FluentNHibernate.Mapping;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Entidades.Produto.Estoque;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Estoque
{
    public class InventarioMap : ClassMap<Inventario>
    {
        public InventarioMap()
        {
            #region Tabela Primária

            Table("INVENTARIOCOLETOR");

            #endregion

            #region Configuração
            DynamicUpdate();
            #endregion

            #region Chave Primária

            CompositeId()
                .KeyProperty(m => m.Leitura, "LEITURA")
                .KeyProperty(m => m.CodigoFilial, "FILIAL")
                .KeyReference(m => m.Produto,new[] { "CODPRO" })
                .KeyProperty(m => m.DescricaoLocalFisico, "DESCRLOCALFISICO")
                .KeyProperty(m => m.LoteInterno, "LOTEINTERNO");

            #endregion

            #region Colunas

            Map(m => m.Quantidade, "QUANT");
            Map(m => m.Retorno, "DATAHORARETORNO");
            Map(m => m.QuantidadeRetorno, "QUANTIDADERETORNO");
            Map(m => m.Status, "STATUS");
            Map(m => m.ItemNaoContado, "ITEMNAOCONTADO");
            Map(m => m.ContagemEncerrada, "CONTAGEMENCERRADA");

            #endregion

            #region References

            // These references reuse columns, so they are read-only and load by a separate select
            // when first touched. No other property maps OIDUSUARIO, so this mapping never writes
            // the user column.
            References(m => m.Usuario, "OIDUSUARIO").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").ReadOnly().LazyLoad().Fetch.Select();
            References(m => m.Produto, "CODPRO").ReadOnly().LazyLoad().Fetch.Select();

            #endregion

        }
    }
}
