using System;
using GalraRo.Core;

namespace GalraRo.Fiscal.Contratos
{
    /// <summary>
    /// One delivered e-commerce order note, filled column by column from the repository's query.
    /// </summary>
    public class NotasEntreguesPedidoECommerceContract : ContractBase
    {
        public int NumeroPedidoErp { get; set; }
        public string NumeroPedidoIntegrador { get; set; }
        public string StatusECommerce { get; set; }
        public int OidFilial { get; set; }
        public int NumeroOrdem { get; set; }
        public int NumeroNota { get; set; }
        public string Serie { get; set; }
        public string ChaveDeAcessoNFe { get; set; }
        public DateTime? DataPrevisaoEntrega { get; set; }
    }
}
