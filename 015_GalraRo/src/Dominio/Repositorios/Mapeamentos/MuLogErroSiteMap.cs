/*
 * Maps MuLogErroSite to MULOGERROSITE. Each row is an error entry with a database-generated ID and
 * the code and object it concerns. It also holds optional operation, date, platform, station,
 * web-service user, message, command and JSON payload.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class MuLogErroSiteMap : ClassMap<MuLogErroSite>
    {
        public MuLogErroSiteMap()
        {
            Table("MULOGERROSITE");

            // Identity leaves ID to the database, so the property is filled in only after the
            // INSERT runs.
            Id(m => m.Id, "ID").GeneratedBy.Identity();

            Map(m => m.Codigo, "CODIGO");
            Map(m => m.Objeto, "OBJETO");
            Map(m => m.Operacao, "OPERACAO").Nullable();
            Map(m => m.Data, "DATA").Nullable();
            Map(m => m.OidPlataforma, "RPLATAFORMA").Nullable();
            Map(m => m.Estacao, "ESTACAO").Nullable();
            Map(m => m.UsuarioWS, "USUARIOWS").Nullable();
            Map(m => m.MensagemErro, "MSGERRO").Nullable();
            Map(m => m.ComandoErro, "COMANDO").Nullable();
            // StringClob (unlimited text) keeps large platform JSON payloads from being cut to
            // the default string length.
            Map(m => m.JsonPlataformaIntegracao, "JSONPLATAFORMA").CustomType("StringClob").Nullable();
        }
    }
}
