/*
 * Asks to record the delivery of an outbound order by its number, date and carrier code, with an
 * optional flag to update e-commerce delivery control.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Fiscal.Contratos
{
    public class RegistrarEntregaMercadoriaEletroVtexContract : ContractBase
    {
        public int NumOrdNotaSaida { get; set; }
        public DateTime DataEntrega { get; set; }
        public string CodigoTransportadora { get; set; }
        public bool? AtualizarControleEntregaNotaFiscalECommerce { get; set; }
    }
}
