/*
 * Maps ProdutosAgregadosSugeridos rows: a product suggested for an analysed product code, with its
 * order count and quantity, plus read-only totals looked up in tmp_prodped for the same code.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto;

namespace GalraRo.Produto.Repositorios.Mapeamentos
{

    public class ProdutoAgregadoSugeridoMap : ClassMap<ProdutoAgregadoSugerido>
    {

        public ProdutoAgregadoSugeridoMap()
        {
            Table("ProdutosAgregadosSugeridos");

            Id(m => m.Id, "ID").GeneratedBy.Assigned();
            Map(m => m.CodigoProdutoAnalisado, "CODPRO");
            References(m => m.ProdutoSugerido, "PRODRELAC").Nullable().LazyLoad().Fetch.Select();
            Map(m => m.TotaldePedidos, "contador");
            Map(m => m.QuantidadeTotal, "quantidade");

            // Both formulas are subqueries on tmp_prodped matched by the row's CODPRO, and they
            // are never inserted or updated.
            Map(m => m.TotaldePedidosAnalisados).Formula("(select a.Contador from tmp_prodped a where a.CODPRO = CODPRO)").Not.Insert().Not.Update();
            Map(m => m.TotaldeQuantidadesAnalisadas).Formula("(select a.quantidade from tmp_prodped a where a.CODPRO = CODPRO)").Not.Insert().Not.Update();

        }

    }

}
