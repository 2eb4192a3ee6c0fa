/*
 * Maps FatoContabil onto FATOCONTABIL_R. Foreign keys are written as plain integers, while the
 * ContaContabil and Venda references reuse the same columns read-only for navigation in the
 * queries of FatoContabilRepository and PlanoContasRepository.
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
    using GalraRo.Entidades.Venda;

    public class FatoContabilMap : ClassMap<FatoContabil>
    {
        public FatoContabilMap()
        {
            Table("FATOCONTABIL_R");

            DynamicUpdate();

            // The filter is added to every query and load of this entity, so rows with OID 7 or
            // below are invisible to the repositories.
            Where("OID > 7");

            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            Map(x => x.OidFilial).Column("RFILIAL").Not.Nullable();
            Map(x => x.OidMovimento).Column("RMOVIMENTO").Not.Nullable();
            Map(x => x.OidHistorico).Column("RHISTORICO").Not.Nullable();
            Map(x => x.OidContaContabil).Column("RCONTACONTABIL").Not.Nullable();
            Map(x => x.OidOrigem).Column("RORIGEM").Not.Nullable();
            Map(x => x.OidTipo).Column("RTIPO").Not.Nullable();
            Map(x => x.ZerarResultados).Column("ZERARESULTADOS");
            Map(x => x.Sinal).Column("SINAL");
            Map(x => x.Documento).Column("DOCUMENTO");
            Map(x => x.Historico).Column("HISTORICO");
            Map(x => x.Valor).Column("VALOR");
            Map(x => x.OidPessoa).Column("RPESSOA").Not.Nullable();
            Map(x => x.OidLivroTributo).Column("RLIVROTRIBUTO").Not.Nullable();

            References(m => m.ContaContabil, "RCONTACONTABIL").LazyLoad().ReadOnly().Fetch.Select();
            // RORIGEM doubles as the key of a Venda, so an origin can be navigated as a sale, as
            // in the Venda.Codigo filter of PlanoContasRepository.
            References(m => m.Venda, "RORIGEM").LazyLoad().ReadOnly().Fetch.Select();
        }
    }
}
