/*
 * Fluent NHibernate mapping of Transportadora onto table TABTRANFAT. It covers a subset of the
 * columns that TransportadoraNHMap maps for the same table.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class TransportadoraMap : ClassMap<Transportadora>
    {
        public TransportadoraMap()
        {
            Table("TABTRANFAT");
            // DynamicUpdate makes each UPDATE list only the columns whose values changed.
            DynamicUpdate();

            // NHibernate never generates Codigo, so it must be set before saving.
            Id(m => m.Codigo, "CODTRAN").GeneratedBy.Assigned(); // gerado pela Fenix. Ver Domain.Orcamento.Entities.Transporte.TransportadoraNH
            Map(m => m.Nome, "NOME").Not.Nullable();
            Map(m => m.Placa, "PLACA").Not.Nullable();
            Map(m => m.CpfCnpj, "CGCCPF");
            Map(m => m.TipoTransportadora, "TIPOTRANSPORTADORA");
        }
    }
}
