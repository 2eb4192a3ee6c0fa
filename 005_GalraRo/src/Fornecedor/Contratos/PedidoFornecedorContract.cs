/*
 * PedidoFornecedorContract describes one supplier order. Only DataPrevisaoRecebimento may be null.
 * QuantidadeNaoEntregue is a double, so fractional quantities pass through as they are.
 */
using System;
using GalraRo.Core;

namespace GalraRo.Fornecedor.Contratos
{
    public class PedidoFornecedorContract : ContractBase
    {
        public int CodigoFornecedor { get; set; }

        public int CodigoOutroOrcamento { get; set; }
        
        public DateTime DataPedido { get; set; }

        public DateTime? DataPrevisaoRecebimento { get; set; }

        public string Nome { get; set; }

        public int NumeroPedido { get; set; }

        public int PedidoCompraOrcamento { get; set; }

        public double QuantidadeNaoEntregue { get; set; }     
    }
}
