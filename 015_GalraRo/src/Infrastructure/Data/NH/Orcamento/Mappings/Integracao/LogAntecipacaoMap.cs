/*
 * Maps the LogAntecipacao entity to the LogAntecipacao table, with one property per same-named
 * column and a database-generated key. The log's fields are plain values, with no references to
 * other mapped entities.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System.Diagnostics.CodeAnalysis;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Integracao
{
    [ExcludeFromCodeCoverage]

    public class LogAntecipacaoMap : ClassMap<LogAntecipacao>
    {
        public LogAntecipacaoMap()
        {
            Table("LogAntecipacao");
            // Updates send only the columns that changed. Lazy loading lets NHibernate hand out
            // proxies, which requires the entity's members to be overridable.
            DynamicUpdate();
            LazyLoad();

            Id(x => x.Id)
                .GeneratedBy.Identity()
                .Column("Id");

            Map(x => x.OidEmpresa)
                .Column("OidEmpresa");

            Map(x => x.OidFornecedor)
                .Column("OidFornecedor");

            Map(x => x.OidContaAPagar)
                .Column("OidContaAPagar");

            Map(x => x.OidFornecedorAntecipacao)
                .Column("OidFornecedorAntecipacao");

            Map(x => x.DescontoAntecipacao)
                .Column("DescontoAntecipacao");

            Map(x => x.CapitalProprio)
                .Column("CapitalProprio");

            Map(x => x.DataProcessamento)
                .Column("DataProcessamento");

            Map(x => x.Historico)
                .Column("Historico");
        }
    }
}
