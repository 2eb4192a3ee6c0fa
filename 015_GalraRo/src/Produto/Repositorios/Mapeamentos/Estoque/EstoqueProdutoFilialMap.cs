/*
 * Maps per-branch product stock rows in table ITEMFILEST to EstoqueProdutoFilial through Fluent
 * NHibernate. Rows are keyed by product and branch code together, and the available quantity is
 * computed by the database rather than stored.
 */
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto.Estoque;
using System;
using FluentNHibernate.Mapping;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Estoque
{
    public class EstoqueProdutoFilialMap : ClassMap<EstoqueProdutoFilial>
    {
        public EstoqueProdutoFilialMap()
        {
            Table("ITEMFILEST");
            // UPDATE statements carry only the columns that changed.
            DynamicUpdate();
            LazyLoad();

            // The key is composite: the product reference over CODPRO plus the branch code over
            // FILIAL.
            CompositeId().KeyReference(m => m.Produto, new string[] { "CODPRO" })
                .KeyProperty(m => m.CodigoFilial, "FILIAL"
            );

            // ID is read but never written on insert or update.
            Map(m => m.Id, "ID").Not.Nullable().ReadOnly();
            Map(m => m.Quantidade, "QUANT");
            Map(m => m.QuantidadeReservada, "QTDERESERV");
            // The formula is read-only and treats a null as zero: QUANT 10 with QTDERESERV null
            // gives 10.
            Map(m => m.QuantidadeDisponivel).Formula("isnull(QUANT, 0) - isnull(QTDERESERV, 0)");
            Map(m => m.QuantidadeMinimaVenda, "VENDAMINIMA");

            Map(m => m.QuantidadeTransito, "QTDETRANSITO");
            Map(m => m.QuantidadePedidoFornecedor, "QTDEPED");
            Map(m => m.QuantidadeNaoEntregueExpedicao, "ENTREXP").Nullable();
            Map(m => m.QuantidadeNaoEntregueFutura, "ENTRFUT").Nullable();
            Map(m => m.QuantidadeEstoqueMinimo, "ESTMINIMO");
            Map(x => x.QuantidadeUltimoRecebimento).Column("qtultrec").Not.Nullable();
            Map(x => x.DataUltimoRecebimento).Column("dtultrec");
            Map(x => x.PrecoCompra).Column("precocomp");
            Map(x => x.QuantidadeUltimaCompra).Column("qtultcomp");
            Map(x => x.DataUltimaCompra).Column("dtultcomp");
            Map(x => x.IcmUltimaCompra).Column("icmultcomp");
            Map(x => x.Controlelote).Column("controlelote");
            Map(x => x.ControleValidade).Column("controlevalidade");
            Map(x => x.TipoEntrega).Column("tipoentrega");
            Map(x => x.LocalizacaoEstoque).Column("localiz");
            Map(x => x.QuantidadeMinimaCompra).Column("qtmincompr").Not.Nullable().Precision(13).Scale(3);
            Map(x => x.IcmMedio).Column("icmmedio").Precision(15).Scale(5);


            // FILIAL already belongs to the key, so this reference must not write it again. It
            // joins on Filial.Codigo, and ForeignKey("none") keeps schema export from creating a
            // constraint.
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").ReadOnly().LazyLoad().Not.Insert().Not.Update().Fetch.Select();
        }
    }
}
