/*
 * Maps API service records onto ServicoApi, keyed by a database identity: application id, request
 * type, route, monetization type and franchise.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Integracao
{
    public class ServicoApiMap : ClassMap<ServicoApi>
    {
        public ServicoApiMap()
        {
            Table(@"ServicoApi");

            // Updates write only the columns that changed.
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            Map(m => m.OidAplicativo, "OidAplicativo");
            Map(m => m.TipoRequisicao, "TipoRequisicao");
            Map(m => m.Rota, "Rota");
            Map(m => m.TipoMonetizacao, "TipoMonetizacao");
            Map(m => m.Franquia, "Franquia");
        }
    }
}
