/*
 * An e-commerce order that is invoiced but not delivered, linked by ERP number, integrator number,
 * e-commerce status and branch.
 */
using GalraRo.Core;

namespace GalraRo.Integracao.Contratos
{
    public class PedidoECommerceFaturadoNaoEntregueContract : ContractBase
    {
        public int NumeroPedidoErp { get; set; }
        public string NumeroPedidoIntegrador { get; set; }
        public string StatusECommerce { get; set; }
        public int OidFilial { get; set; }
    }
}
