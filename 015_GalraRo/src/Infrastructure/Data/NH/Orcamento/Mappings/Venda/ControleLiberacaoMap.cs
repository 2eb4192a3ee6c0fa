/*
 * Maps ControleLiberacao to the CONTROLELIBERACAO table, with a database-generated key and five
 * plain columns taken as stored.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Venda
{
    internal class ControleLiberacaoMap : ClassMap<ControleLiberacao>
    {
        public ControleLiberacaoMap()
        {
            Table("CONTROLELIBERACAO");
            // Updates send only the columns whose values changed, not the whole row.
            DynamicUpdate();
            Id(c => c.oid, "OID").GeneratedBy.Identity();
            Map(c => c.rNumPed, "RNUMPED");
            Map(m => m.rItem, "RITEM");
            Map(m => m.rTipoLiberacao, "RTIPOLIBERACAO");
            Map(m => m.codsen, "CODSEN");
            Map(m => m.atualizadoem, "ATUALIZADOEM");
        }
    }


}
