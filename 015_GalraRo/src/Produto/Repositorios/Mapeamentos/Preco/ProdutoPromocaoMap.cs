/*
 * Maps PRODUTOPROMOCAO rows, one product's price, discount and quantities within a promotion, to
 * ProdutoPromocao; available quantity is computed in SQL.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{
    public class ProdutoPromocaoMap : ClassMap<ProdutoPromocao>
    {
        public ProdutoPromocaoMap()
        {
            Table("PRODUTOPROMOCAO");

            // With an assigned id, the caller must set Codigo before saving.
            Id(m => m.Codigo, "OID").GeneratedBy.Assigned();

            Map(m => m.Preco, "PRECO");
            Map(m => m.Desconto, "DESCONTO");
            Map(m => m.QuantidadeOfertada, "QTDEOFERTADA");
            Map(m => m.QuantidadeVendida, "QTDEVENDIDA");
            Map(m => m.QuantidadeReserva, "QTDERESERVADA");
            // Example: 50 offered, 20 sold and 5 reserved give 25; a null sold or reserved count
            // is treated as zero.
            Map(m => m.QuantidadeDisponivel).Formula("QTDEOFERTADA - isnull(QTDEVENDIDA, 0) - isnull(QTDERESERVADA, 0)");

            References(m => m.Promocao, "RPROMOCAO").LazyLoad().Fetch.Select();
            References(m => m.Produto, "CODIGOEXTERNO1").LazyLoad().Fetch.Select();
            
            // Only reads; CODIGOEXTERNO1 is written by the Produto reference, and a missing area
            // row leaves AreaVenda null.
            References(m => m.AreaVenda).Columns(new string[] { "AREAVEND", "CODIGOEXTERNO1" }).NotFound.Ignore().ReadOnly().LazyLoad().Fetch.Select().Not.Insert().Not.Update();
        }
    }
}
