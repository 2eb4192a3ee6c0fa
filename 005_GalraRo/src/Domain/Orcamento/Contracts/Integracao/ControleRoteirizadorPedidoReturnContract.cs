/*
 * Defines the routing control result for an order, with a comparer that treats two results as
 * equal when their order number and shipment match. Other fields are ignored. The comparer fits
 * set operations such as Distinct when one entry is wanted per order and shipment.
 */
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Integracao
{
    public class ControleRoteirizadorPedidoReturnBaseContract
    {
        public int NumeroPedido { get; set; }
        public int Remessa { get; set; }
        public int OidStatus { get; set; }
        public string JsonEnviadoRoteirizador { get; set; }
        public int IdRomaneioRoteirizador { get; set; }
    }

    public class ControleRoteirizadorPedidoReturnBaseContractComparer : IEqualityComparer<ControleRoteirizadorPedidoReturnBaseContract>
    {
        /// <summary>
        /// A single reference, including two nulls, counts as equal. One null against a value is
        /// unequal. Otherwise only NumeroPedido and Remessa are compared.
        /// </summary>
        public bool Equals(ControleRoteirizadorPedidoReturnBaseContract x, ControleRoteirizadorPedidoReturnBaseContract y)
        {
            if (Object.ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            return x.NumeroPedido == y.NumeroPedido && x.Remessa == y.Remessa;
        }

        /// <summary>
        /// A null object hashes to 0. Otherwise the XOR of the two int hashes is used, which for
        /// ints are the values themselves. For example, order 10 with shipment 3 gives 10 ^ 3 = 9.
        /// Order 3 with shipment 10 also gives 9, so such pairs share a bucket but remain unequal.
        /// </summary>
        public int GetHashCode(ControleRoteirizadorPedidoReturnBaseContract obj) 
        {
            if (obj == null) return 0;
            int hashNumeroPedido = obj.NumeroPedido.GetHashCode();
            int hashRemessa = obj.Remessa.GetHashCode();

            return hashNumeroPedido ^ hashRemessa;
        }
    }


    public class ControleRoteirizadorPedidoReturnContract : ControleRoteirizadorPedidoReturnBaseContract
    {
        public string Observacao { get; set; }
        public int IdItemPedido { get; set; }
        public IList<ControleRoteirizadorPedidoHistoricoContract> Historicos { get; set; }
    }
}
