/*
 * Maps request audit entries onto FilaAuditoria, keyed by a database identity, with route,
 * identifiers, client and server IPs, request time, last response code, status and error.
 */
using FluentNHibernate.Mapping;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using System;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Mappings.Integracao
{
    public class FilaAuditoriaMap : ClassMap<FilaAuditoria>
    {
        public FilaAuditoriaMap()
        {
            Table(@"FilaAuditoria");

            // Updates touch only changed columns, so changing Status or UltimoCodigoResposta
            // rewrites just those.
            DynamicUpdate();
            LazyLoad();

            Id(m => m.Id, "ID").GeneratedBy.Identity();
            // Every property is mapped as not null, Erro included, so the mapping expects each to
            // hold a value when saved.
            Map(m => m.TipoRequisicao, "TipoRequisicao").Not.Nullable();
            Map(m => m.Rota, "Rota").Not.Nullable();
            Map(m => m.IdentificadorNumerico, "IdentificadorNumerico").Not.Nullable();
            Map(m => m.IdentificadorAlfaNumerico, "IdentificadorAlfaNumerico").Not.Nullable();
            Map(m => m.IpCliente, "IpCliente").Not.Nullable();
            Map(m => m.IpServidorApi, "IpServidorApi").Not.Nullable();
            Map(m => m.DataRequisicao, "DataRequisicao").Not.Nullable();
            Map(m => m.UltimoCodigoResposta, "UltimoCodigoResposta").Not.Nullable();
            Map(m => m.Status, "Status").Not.Nullable();
            Map(m => m.Erro, "Erro").Not.Nullable();
        }
    }
}
