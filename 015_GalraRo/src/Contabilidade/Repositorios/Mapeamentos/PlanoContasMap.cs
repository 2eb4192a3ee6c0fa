/*
 * Maps PlanoContas onto PLANODECONTAS_R with the PeriodoInicial and PeriodoFinal bounds that
 * PlanoContasRepository checks against today's date.
 */
using System.Data.SqlTypes;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Mapping;

using GalraRo.Entidades.Contabilidade;
using NHibernate.Util;
using NHibernate.Cfg;
using NHibernate;

namespace GalraRo.Contabilidade.Repositorios.Mapeamentos
{
    public class PlanoContasMap : ClassMap<PlanoContas>
    {
        public PlanoContasMap()
        {
            Table("PLANODECONTAS_R");

            Id(m => m.Oid, "OID");
            // This bound is inclusive: a plan counts as outside its period only when this start is
            // after today.
            Map(m => m.PeriodoInicial, "PERIODOINICIAL");
            Map(m => m.PeriodoFinal, "PERIODOFINAL");
        }
    }
}
