/*
 * Maps transport documents (ConhecimentoTransporte) to a table of the same name, keyed by an
 * application-assigned document number, with lazy proxies, dynamic updates and lazily fetched
 * branch, item and carrier references.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.Mapeamentos
{
    public class ConhecimentoTransporteMap : ClassMap<ConhecimentoTransporte>
    {
        public ConhecimentoTransporteMap()
        {
            Table("ConhecimentoTransporte");
            LazyLoad();
            DynamicUpdate();

            Id(m => m.Codigo, "NUMEROCONHECIMENTO")
                .GeneratedBy.Assigned();

            Map(m => m.DataCadastro, "DATACADASTRO");
            Map(m => m.Observacao, "observacao");

            References(m => m.Filial, "FILIALCADASTRO")
                .PropertyRef("Codigo").ForeignKey("none").LazyLoad().Fetch.Select();

            // Reuses the key column NUMEROCONHECIMENTO, matched to the item's NumeroConhecimento
            // property, so it is read-only and never written a second time.
            References(m => m.ItemConhecimentoTransporte, "NUMEROCONHECIMENTO")
                .PropertyRef("NumeroConhecimento").ForeignKey("none").ReadOnly().LazyLoad().Fetch.Select();

            References(m => m.Transportadora, "TRANSPORTADORA").LazyLoad().Fetch.Select();
        }
    }
}
