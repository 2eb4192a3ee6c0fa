/*
 * Maps OFERTASFILIAL rows, each a branch-level offer price, to OfertaFilial with lazy product and
 * branch references.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Produto.Preco;

namespace GalraRo.Produto.Repositorios.Mapeamentos.Preco
{
    public class OfertaFilialMap : ClassMap<OfertaFilial>
    {
        public OfertaFilialMap()
        {
            Table("OFERTASFILIAL");
            Id(m => m.Codigo, "ID");
            Map(m => m.Preco, "PRECOUNIT");

            References(m => m.Produto, "CODPRO").LazyLoad().Fetch.Select();
            // FILIAL is joined to Filial's Codigo property instead of its identifier, and the name
            // none keeps schema export from creating a foreign key.
            References(m => m.Filial, "FILIAL").PropertyRef("Codigo").ForeignKey("none").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
