/*
 * Maps CHAVEUNICA to ChaveUnica. The caller must set Oid before saving, and DESCRICAO must be
 * unique across rows.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Comum;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Comum
{
    public class ChaveUnicaMap : ClassMap<ChaveUnica>
    {
        public ChaveUnicaMap()
        {
            Table("CHAVEUNICA");
            // ID
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            Map(m => m.Chave, "DESCRICAO").Unique();
        }
    }
}
