/*
 * Maps DescontoFaixaValorVenda to the VENDADESCONTO table, loaded lazily and updated only in
 * changed columns, keyed by CodigoFilial plus the two sale-value bounds.
 */
using FluentNHibernate.Mapping;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    using Entidades.Venda;

    public class DescontoFaixaValorVendaMap : ClassMap<DescontoFaixaValorVenda>
    {
        public DescontoFaixaValorVendaMap()
        {
            Table("VENDADESCONTO");
            LazyLoad();
            DynamicUpdate();
            // NHibernate requires a composite-id entity to override Equals and GetHashCode over
            // these three key values.
            CompositeId()
                .KeyProperty(m => m.CodigoFilial, "FILIAL")
                .KeyProperty(m => m.ValorVendaFinal, "VALORVENFINAL")
                .KeyProperty(m => m.ValorVendaInicial, "VALORVENINICIAL");
            Map(m => m.PercentualDesconto, "PERCDESCTO");
        }
    }
}
