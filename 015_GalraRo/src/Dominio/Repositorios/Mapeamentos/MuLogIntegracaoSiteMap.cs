/*
 * Maps MuLogIntegracaoSite to MULOGINTEGRACAOSITE, one row per integration entry with a
 * database-generated ID. DynamicUpdate means that setting, say, IntegradoEm on a saved row sends
 * an UPDATE of INTEGRADOEM alone.
 */
using FluentNHibernate.Mapping;
using GalraRo.Entidades.Comum;

namespace GalraRo.Dominio.Repositorios.Mapeamentos
{
    public class MuLogIntegracaoSiteMap : ClassMap<MuLogIntegracaoSite>
    {
        public MuLogIntegracaoSiteMap()
        {
            Table("MULOGINTEGRACAOSITE");
            DynamicUpdate();

            Id(m => m.Id, "ID").GeneratedBy.Identity();

            // CODIGO and OBJETO are the only columns here not declared nullable.
            Map(m => m.Codigo, "CODIGO");
            Map(m => m.Objeto, "OBJETO");
            Map(m => m.Operacao, "OPERACAO").Nullable();
            Map(m => m.Data, "DATA").Nullable();
            Map(m => m.OidPlataforma, "RPLATAFORMA").Nullable();
            Map(m => m.IntegradoEm, "INTEGRADOEM").Nullable();
            Map(m => m.Estacao, "ESTACAO").Nullable();
            Map(m => m.UsuarioWS, "USUARIOWS").Nullable();
            Map(m => m.Protocolo, "PROTOCOLO").Nullable();
            Map(m => m.StatusProtocolo, "STATUSPROTOCOLO").Nullable();
            Map(m => m.CodigoProdutoIntegrador, "CODIGOPRODUTOINTEGRADOR").Nullable();
            Map(m => m.Observacao, "OBSERVACAO").Nullable();
        }
    }
}
