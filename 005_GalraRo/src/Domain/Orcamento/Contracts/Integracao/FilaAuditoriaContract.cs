/*
 * Audit queue row for an API request: request type, route, numeric and alphanumeric identifiers,
 * client and API server IPs, request time, last response code, an int status and error text.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public partial class FilaAuditoriaContract
    {
        public int Id { get; set; }
        public string TipoRequisicao { get; set; }
        public string Rota { get; set; }
        public int IdentificadorNumerico { get; set; }
        public string IdentificadorAlfaNumerico { get; set; }
        public string IpCliente { get; set; }
        public string IpServidorApi { get; set; }
        public DateTime DataRequisicao { get; set; }
        public int UltimoCodigoResposta { get; set; }
        public int Status { get; set; }
        public string Erro { get; set; }

    }
}
