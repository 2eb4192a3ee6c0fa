/*
 * Maps future prices to the PrecoFuturo table, keyed by product, planned date and sales area
 * together, so each combination of the three holds one price.
 */
using FluentNHibernate.Mapping;
using Modelo = GalraRo.Domain.Orcamento.Entities.AgendamentoServico;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.AgendamentoServico
{
    public class PrecoFuturoMap : ClassMap<Modelo.PrecoFuturo>
    {
        public PrecoFuturoMap()
        {
            Table("PrecoFuturo");

            // UPDATE statements carry only the columns that changed.
            DynamicUpdate();
            LazyLoad();

            CompositeId()
                .KeyProperty(x => x.CodPro, "CODPRO")
                .KeyProperty(x => x.DataPrevista, "DATAPREVISTA")
                .KeyProperty(x => x.AreaVenda, "AREAVENDA");

            Map(m => m.ValorPrecoFuturo, "PRECOFUTURO");

        }
    }
}
