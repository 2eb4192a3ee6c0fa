/*
 * Maps ContaAssociada onto CONTAASSOCIADA, loading only rows with OID above 7 and updating only
 * changed columns.
 */
using System;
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
    public class ContaAssociadaMap : ClassMap<ContaAssociada>
    {
        public ContaAssociadaMap()
        {
            Table("CONTAASSOCIADA");

            DynamicUpdate();

            Where("OID > 7");

            // With Assigned, NHibernate never generates the key, so Oid must be set before saving.
            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            Map(x => x.OidContaContabil).Column("RCONTACONTABIL").Not.Nullable();
            Map(x => x.OidFonteDoValor).Column("RFONTEDOVALOR").Not.Nullable();
            Map(x => x.OidItem).Column("RITEM").Not.Nullable();
            Map(x => x.OidCategoria).Column("RCATEGORIA").Not.Nullable();

            // RCONTACONTABIL is also mapped by OidContaContabil, and this reference is read-only,
            // so the column is written only through the integer.
            References(m => m.ContaContabil, "RCONTACONTABIL").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
