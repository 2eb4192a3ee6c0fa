/*
 * Maps ProdutoCarga onto ProdutoCargaFranquia, keyed by the pair of Carga and Produto.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa.Franquia;

namespace GalraRo.Empresa.Franquia.Repositorios.Mapeamentos
{
    public class ProdutoCargaMap : ClassMap<ProdutoCarga>
    {
        public ProdutoCargaMap()
        {
            Table("ProdutoCargaFranquia");
            DynamicUpdate();
            // A row is identified by both IDCargaFranquia and CodPro, so one product can appear
            // once per Carga but again in another Carga.
            CompositeId()
                .KeyReference(m => m.Carga, "IDCargaFranquia")
                .KeyReference(m => m.Produto, "CodPro");

            Map(m => m.Excluido, "Excluido");

            Map(m => m.PrecoVenda, "PrecoVenda");

            Map(m => m.PrecoCompra, "PrecoCompra");

            Map(m => m.Markup, "Markup");
        }
    }
}
