/*
 * Maps ControleRoteirizadorTransportadora with an identity key and status, date and note columns,
 * and writes only the changed columns on update.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios.Mapeamentos
{
    public class ControleRoteirizadorTransportadoraMap : ClassMap<ControleRoteirizadorTransportadora>
    {
        public ControleRoteirizadorTransportadoraMap()
        {
            Table("ControleRoteirizadorTransportadora");
            DynamicUpdate();

            // Generator
            Id(m => m.Id, "Id").GeneratedBy.Identity();

            Map(m => m.CriadoEm, "CriadoEm");
            Map(m => m.OidStatus, "OidStatus");
            // In a schema generated from this mapping, a unique constraint allows one control row
            // per CodigoTransportadora.
            Map(m => m.CodigoTransportadora, "CodigoTransportadora").Unique();
            Map(m => m.DataStatus, "DataStatus");
            Map(m => m.Observacao, "Observacao");
                        
        }
    }
}
