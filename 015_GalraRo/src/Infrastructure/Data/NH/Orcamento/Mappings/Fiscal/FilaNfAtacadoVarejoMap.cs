/*
 * Maps the FilaNfAtacadoVarejo queue table with a database identity key, and each other property
 * goes to the column named beside it.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Fiscal;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Fiscal
{
    public class FilaNfAtacadoVarejoMap : ClassMap<FilaNfAtacadoVarejo>
    {
        public FilaNfAtacadoVarejoMap()
        {
            Table("FilaNfAtacadoVarejo");

            // The identity is read back after the insert, so Id is set only once the row is saved.
            Id(m => m.Id, "Id").GeneratedBy.Identity();
            Map(m => m.NumeroPedido, "Numped");
            Map(m => m.NumeroCarga, "NumCarga");
            Map(m => m.CodigoFilial, "Filial");
            Map(m => m.DataHora, "Data");
            Map(m => m.OidUsuario, "Usuario");
            Map(m => m.NumOrdEntrada, "NumOrdEntrada");
            Map(m => m.Status, "Status");
        }
    }
}
