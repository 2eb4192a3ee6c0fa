/*
 * Maps PARAMETRIZACAO_ECOMMERCE rows, each holding a value for one platform and parameter and
 * optionally one branch. RPARAMETRO is written through OidParametro. The Parametro reference reads
 * that same column read-only and loads lazily by a separate select.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Comum;
using System;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Comum
{
    public class ParametrizacaoEcommerceMap : ClassMap<ParametrizacaoEcommerce>
    {
        public ParametrizacaoEcommerceMap()
        {
            Table("PARAMETRIZACAO_ECOMMERCE");

            //PK
            Id(p => p.Id, "ID").GeneratedBy.Identity();

            Map(p => p.OidPlataforma)
              .Column("RPLATAFORMA")
              .Not.Nullable();

            Map(p => p.OidParametro)
              .Column("RPARAMETRO")
              .Not.Nullable();

            Map(p => p.Valor)
              .Column("VALOR");

            Map(p => p.OidFilial)
              .Column("RFILIAL");

            References(m => m.Parametro, "RPARAMETRO")
            .ReadOnly()
            .LazyLoad()
            .Fetch.Select();

        }
    }
}
