/*
 * Maps Movimento across two tables: its own columns sit in MOVIMENTO and item data in ITEM_R, both
 * keyed by the same OID. Only rows with OID above 7 are loaded, keys are assigned by the caller,
 * and updates send only changed columns.
 */
using System;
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
    public class MovimentoMap : ClassMap<Movimento>
    {
        public MovimentoMap()
        {
            Table("MOVIMENTO");

            DynamicUpdate();

            Where("OID > 7");

            Id(m => m.Oid, "OID").GeneratedBy.Assigned();

            Map(x => x.OidAtoFinanceiro).Column("RATOFINANCEIRO").Not.Nullable();
            Map(x => x.OidPlanoDeContas).Column("RPLANODECONTAS").Not.Nullable();
            Map(x => x.OidGrupo).Column("RGRUPO").Not.Nullable();
            Map(x => x.NomeExterno).Column("NOMEEXTERNO");
            Map(x => x.Data).Column("DATA");
            Map(x => x.Contabilizado).Column("CONTABILIZADO");
            Map(x => x.Arquivo).Column("ARQUIVO");
            Map(x => x.TwNumOrdNfe).Column("TWNUMORDNFE").Not.Nullable();
            Map(x => x.TwNumOrdNfs).Column("TWNUMORDNFS").Not.Nullable();

            // Join makes ITEM_R part of the entity, so its OID must equal MOVIMENTO.OID and saving
            // a Movimento writes both tables.
            Join("ITEM_R", j =>
                {
                    // Fetch.Join reads ITEM_R in the same SELECT, and Not.Optional makes it an
                    // inner join, so a MOVIMENTO row without an ITEM_R row is not loaded.
                    j.Fetch.Join().Not.Optional();
                    j.KeyColumn("OID");
                    j.Map(m => m.CodigoItem, "CODIGO");
                    j.Map(m => m.Nome, "NOME");
                    j.Map(m => m.CID, "CID");
                    j.Map(m => m.Escopo, "RESCOPO");
                    j.Map(m => m.CriadoEm, "CRIADOEM");
                    j.Map(m => m.CriadoPor, "CRIADOPOR");
                    j.Map(m => m.AtualizadoEm, "ATUALIZADOEM");
                    j.Map(m => m.AtualizadoPor, "ATUALIZADOPOR");
                    j.Map(m => m.Observacao, "OBSERVACAO");
                });
        }
    }
}
