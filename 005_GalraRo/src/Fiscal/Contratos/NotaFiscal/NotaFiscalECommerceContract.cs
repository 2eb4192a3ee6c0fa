/*
 * Links a platform and ERP order number to an invoice and an optional delivery date.
 */
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal
{
    public class NotaFiscalECommerceContract
    {
        public int OidPlataforma { get; set; }
        public int NumeroPedidoErp { get; set; }
        public int NumOrd { get; set; }
        public DateTime? DataEntrega { get; set; }
    }
}
