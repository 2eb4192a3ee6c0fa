/*
 * Maps VendaPrazoMedio to VENDAPRAZOMEDIO, one average-term value for each sale-value band.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios.Mapeamentos
{
    public class VendaPrazoMedioMap : ClassMap<VendaPrazoMedio>
    {
        public VendaPrazoMedioMap()
        {
            Table("VENDAPRAZOMEDIO");
            LazyLoad();
            DynamicUpdate();


            // The key holds only the two bounds; unlike the discount and freight bands there is no
            // filial part.
            CompositeId()
                .KeyProperty(m => m.ValorVendaInicial, "VALORVENINICIAL")
                .KeyProperty(m => m.ValorVendaFinal, "VALORVENFINAL");

            Map(m => m.PrazoMedio, "PRAZOMEDIO");

        }
    }
}
