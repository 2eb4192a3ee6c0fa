/*
 * Maps delivery routes (RoteiroEntrega) to TABROTECAD; the code is application-assigned and only
 * changed columns are updated.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Transporte.Repositorios.NH.Mapeamentos
{
    public class RoteiroEntregaMap : ClassMap<RoteiroEntrega>
    {
        public RoteiroEntregaMap()
        {
            Table("TABROTECAD");
            DynamicUpdate();

            Id(m => m.Codigo, "CODROTE")
                .GeneratedBy.Assigned();

            Map(m => m.Nome, "DESCROT");
        }
    }
}
