/*
 * Maps PreVenda to the PreVenda table with a database-generated Id, and owns its ItemPreVenda
 * collection.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class PreVendaMap : ClassMap<PreVenda>
    {
        public PreVendaMap()
        {
            Table("PreVenda");
            DynamicUpdate();

            Id(m => m.Id).GeneratedBy.Identity().Column("Id");
            Map(m => m.Descricao, "Descricao");
            Map(m => m.CodigoVendedor, "CodigoVendedor");
            Map(m => m.DataCriacao, "DataCriacao");
            Map(m => m.NumPed, "NumPed");

            // Inverse leaves the IdPreVenda foreign key to each item's own mapping;
            // AllDeleteOrphan saves and deletes items with the parent and deletes any item removed
            // from the collection.
            HasMany(m => m.ItensPreVenda).KeyColumn("IdPreVenda").LazyLoad().Fetch.Select().Inverse().Cascade.AllDeleteOrphan();

        }
    }
}
