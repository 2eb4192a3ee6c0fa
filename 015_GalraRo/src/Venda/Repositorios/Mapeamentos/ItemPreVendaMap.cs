using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class ItemPreVendaMap : ClassMap<ItemPreVenda>
    {
        public ItemPreVendaMap()
        {
            Table("ItemPreVenda");
            DynamicUpdate();

            // Identity key: the database assigns Id on insert.
            Id(m => m.Id).GeneratedBy.Identity().Column("Id");
            Map(m => m.CodigoProduto, "CodigoProduto");
            Map(m => m.Quantidade, "Quantidade");
            Map(m => m.TipoEntrega, "TipoEntrega");

            // Cascade.SaveUpdate here saves the parent PreVenda along with the item. A missing
            // parent row loads as null instead of throwing.
            References(m => m.PreVenda, "IdPrevenda").LazyLoad().NotFound.Ignore().Cascade.SaveUpdate();
        }
    }
}
