using GalraRo.Core;

namespace GalraRo.Fiscal.Contratos
{
    /// <summary>
    /// One item row of a sale note of an e-commerce order.
    /// </summary>
    public class ItemNotaPedidoECommerceContract : ContractBase
    {
    }
}
