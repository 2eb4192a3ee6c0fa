/*
 * Maps PerdaCotacao to table PerdVenCad with ID as identifier, writing only changed columns on
 * update. FILIAL, CODCLIE, CODPRO and CODVEND each appear twice: once as a plain code property and
 * once as a lazily loaded reference fetched by a separate select. The references are read-only, so
 * the code properties are the values written.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class PerdaCotacaoMap : ClassMap<PerdaCotacao>
    {
        public PerdaCotacaoMap()
        {
            #region " ::: Mapeamento ::: "

            // ---------
            // Propriedades
            // ---------
            Table("PerdVenCad");
            DynamicUpdate();

            Id(m => m.Codigo, "ID");
            Map(m => m.DataMovimentacao, "DATAMOV");
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.PrecoConcorrente, "PRECCOR");
            Map(m => m.PrecoVenda, "PRECOVEN");
            Map(m => m.Moeda, "MOEPRECO");
            Map(m => m.Observacao, "OBSERV");
            Map(m => m.ICMS, "ICMSNEGPRE");
            Map(m => m.NumeroPedido, "NUMPED");
            Map(m => m.NomeConcorrente, "CONCOR");
            Map(m => m.CodigoMotivo, "MOTIVO");
            Map(m => m.CodigoProduto, "CODPRO");
            Map(m => m.CodigoVendedor, "CODVEND");
            Map(m => m.OidCliente, "CODCLIE");
            // Shares column FILIAL with the Filial reference. That reference joins on Filial's
            // Codigo property rather than its id, and ForeignKey("none") stops schema generation
            // from creating a foreign key.
            Map(m => m.CodigoFilial, "FILIAL");

            // ---------
            // Relacionamentos
            // ---------
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").LazyLoad().ReadOnly().Fetch.Select();
            // Setting Cliente does not change CODCLIE on save, because the reference is read-only;
            // OidCliente must be set instead.
            References(m => m.Cliente, "CODCLIE").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.Produto, "CODPRO").LazyLoad().ReadOnly().Fetch.Select();
            References(m => m.Vendedor, "CODVEND").LazyLoad().ReadOnly().Fetch.Select();
            #endregion
        }
    }
}
