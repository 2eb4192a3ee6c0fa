/*
 * Maps ContaContabil onto CONTACONTABIL_R with lazy, read-only links to its PlanoContas and its
 * ContaAssociada rows, each loaded by a separate select.
 */
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Mapping;

using GalraRo.Entidades.Contabilidade;
using NHibernate.Util;
using NHibernate.Cfg;
using NHibernate;

namespace GalraRo.Contabilidade.Repositorios.Mapeamentos
{
    public class ContaContabilMap : ClassMap<ContaContabil>
    {
        public ContaContabilMap()
        {
            Table("CONTACONTABIL_R");
            Id(m => m.Oid, "OID");
            References(m => m.PlanoContas, "RPLANODECONTAS").LazyLoad().ReadOnly().Fetch.Select();
            // Joins on ContaAssociada.RCONTACONTABIL, and NotFound.Ignore skips missing targets
            // instead of throwing.
            this.HasMany(m => m.ContasAssociadas).KeyColumn("RCONTACONTABIL").LazyLoad().ReadOnly().NotFound.Ignore().Fetch.Select();
        }
    }
}
