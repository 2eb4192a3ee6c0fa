/*
 * Groups the invoice data sent to or tracked by the router: number, series, branch, order and
 * shipment, status, manifest, carrier and driver. It includes a nested item list. The properties
 * marked JsonIgnore stay out of serialized payloads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorNotaFiscalDadosNFContract
    {
        public int NumeroOrdem { get; set; }
        public string NumeroNota { get; set; }
        public string SerieNota { get; set; }
        public string CodigoFilial { get; set; }
        public int NumeroPedido { get; set; }
        public int RemessaPedido { get; set; }
        public int OidStatus { get; set; }
        public int OidFilial { get; set; }
        public string JsonEnviadoRoteirizador { get; set; }
        /// <summary>
        /// Non-nullable here, unlike in the update contracts, so a missing manifest reads as 0.
        /// </summary>
        public int IDRomaneioRoteirizador { get; set; }
        public int CodigoEventoRoteirizador { get; set; }
        public string CodigoTransportadora { get; set; }
        public string NomeMotorista { get; set; }
        public IList<ControleRoteirizadorNotaFiscalDadosItemNFContract> Itens { get; set; }
        /// <summary>
        /// These three counters never appear in JSON and are not read from it.
        /// </summary>
        [JsonIgnore]
        public int RowsCount { get; set; }
        [JsonIgnore]
        public long RowNumber { get; set; }
        [JsonIgnore]
        public long TotalRecords { get; set; }
    }
}
