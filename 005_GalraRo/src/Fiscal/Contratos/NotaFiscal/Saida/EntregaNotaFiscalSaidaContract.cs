/*
 * Gathers outbound delivery data in one flat record. Address, weights and volume are plain values,
 * while CFOP, carrier, plate, redispatch carrier and route come from nested names through Map
 * paths.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal.Saida
{
    public class EntregaNotaFiscalSaidaContract : ContractBase
    {
        public string BairroEntrega { get; set; }
        public string CepEntrega { get; set; }

        /// <summary>
        /// Only the CFOP description is copied, not its code.
        /// </summary>
        [Map("Cfop.Descricao")]
        public string Cfop { get; set; }
        public string CidadeEntrega { get; set; }
        public Nullable<DateTime> DataSaida { get; set; }
        public string DescricaoTipoFrete { get; set; }
        public string LogradouroEntrega { get; set; }
        public string Observacao { get; set; }
        public string ObservacaoPedido { get; set; }
        public double PesoBruto { get; set; }
        public double PesoLiquido { get; set; }

        /// <summary>
        /// The plate comes from the carrier, so it is empty when there is no carrier.
        /// </summary>
        [Map("Transportadora.Placa")]
        public string Placa { get; set; }

        [Map("TransportadoraRedespacho.Nome")]
        public string Redespacho { get; set; }

        [Map("RoteiroEntrega.Nome")]
        public string RoteiroEntrega { get; set; }
        public string TipoFrete { get; set; }

        [Map("Transportadora.Nome")]
        public string Transportadora { get; set; }
        public string UfEntrega { get; set; }
        public int Volume { get; set; }
    }
}
