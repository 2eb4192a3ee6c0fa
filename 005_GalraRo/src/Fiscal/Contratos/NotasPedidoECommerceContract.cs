using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Fiscal.Contratos
{
    /// <summary>
    /// A sale note of an e-commerce order with its items, XML and SEFAZ query link.
    /// </summary>
    public class NotasPedidoECommerceContract : ContractBase
    {
        public int NumeroOrdem { get; set; }
        public string XMLNF { get; set; }
        public string URLSefaz { get; set; }
        public IList<ItemNotaPedidoECommerceContract> Itens { get; set; }
    }
}
