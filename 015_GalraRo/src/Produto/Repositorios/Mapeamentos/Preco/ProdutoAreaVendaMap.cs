/*
 * Maps AREAPRECAD rows, product prices within a sale area, to ProdutoAreaVenda, keyed by area code
 * plus product.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{
    public class ProdutoAreaVendaMap : ClassMap<ProdutoAreaVenda>
    {
        public ProdutoAreaVendaMap()
        {
            Table("AREAPRECAD");
            CompositeId().KeyProperty(m => m.Codigo, "AREAVEND").KeyReference(m => m.Produto, new string[] { "CODPRO" });

            Map(m => m.Descricao, "DESCR");
            Map(m => m.PrecoVenda, "PRECOVEN");
            Map(m => m.PrecoMinimo, "PRECOMINIMO");
            Map(m => m.DataUltimoReajuste, "DTULTREA");

            // Read-only because AREAVEND is already written through the Codigo part of the
            // composite key.
            References(m => m.AreaVenda, "AREAVEND").ReadOnly().LazyLoad().Fetch.Select();
        }
    }
}
