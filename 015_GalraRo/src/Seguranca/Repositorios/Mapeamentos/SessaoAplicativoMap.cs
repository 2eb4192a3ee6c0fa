/*
 * Maps the SessaoAplicativo entity to its table for NHibernate. Identifiers are assigned by the
 * application, and a fixed row filter applies to every query. The session-of-use column is mapped
 * twice, as a value property and as a reference, and only the value property writes it.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Seguranca;
using GalraRo.Domain.Orcamento.Entities.Seguranca;

namespace GalraRo.Seguranca.Repositorios.Mapeamentos
{
    public class SessaoAplicativoMap : ClassMap<SessaoAplicativo>
    {
        /// <summary>
        /// Classe para mapeamento das infomações de SessaoAplicativo
        /// </summary>
        public SessaoAplicativoMap()
        {
            Table("SessaoAplicativo");
            LazyLoad();
            DynamicUpdate();
            // GeneratedBy.Assigned means the caller must set Oid before saving.
            Id(x => x.Oid, "OID")
                .GeneratedBy.Assigned();
            // Queries on this entity skip rows with OID 7 or below; for example, OID 8 is returned
            // and OID 7 is not.
            Where("OID > 7");

            Map(x => x.InicioSessao, "INICIO").Nullable();
            Map(x => x.TerminoSessao, "TERMINO").Nullable();
            Map(x => x.OidSessaoDeUso)
                .Column("RSESSAODEUSO")
                .Not.Nullable();
            Map(x => x.OidAplicativo)
                .Column("RAPLICATIVO")
                .Not.Nullable();
            Map(x => x.OidUsuario)
                .Column("RUSUARIO")
                .Not.Nullable();
            Map(x => x.Estacao)
                .Column("ESTACAO");
            Map(x => x.Executavel)
                .Column("EXECUTAVEL");

            // ReadOnly keeps this reference out of inserts and updates, since OidSessaoDeUso
            // already writes RSESSAODEUSO. NotFound.Ignore leaves it null when no matching row
            // exists.
            References(x => x.SessaoDeUso, "RSESSAODEUSO")
                .ReadOnly()
                .Fetch.Select()
                .LazyLoad()
                .NotFound.Ignore();
        }
    }
}
