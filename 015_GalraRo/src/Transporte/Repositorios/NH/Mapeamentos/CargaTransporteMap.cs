/*
 * Maps load lists (CargaTransporte) to the Carga table, keyed by an application-assigned list
 * number.
 */
using FluentNHibernate.Data;
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class CargaTransporteMap : ClassMap<CargaTransporte>
    {
        public CargaTransporteMap()
        {
            Table("Carga");

            Id(m => m.NumeroLista, "NUMEROLISTA")
            .GeneratedBy.Assigned();
                     
            Map(m => m.CodigoTransportadora, "CODTRAN");
            Map(m => m.Placa, "PLACA");
            Map(m => m.NomeMotorista, "NomeMotorista");
            Map(m => m.ImprimiuCarga, "IMPRIMIUMAPACARGA").Not.Nullable();

            // Shares CODTRAN with CodigoTransportadora, so it is read-only; NotFound.Ignore gives
            // null instead of an error when no carrier matches the code.
            References(m => m.Transportadora, "CODTRAN")
                .LazyLoad().Fetch.Select()
                .NotFound.Ignore().ReadOnly();               
        }
    }
}
