/*
 * Contracts for updating an e-commerce order's status and closing date, and for one payment
 * transaction of an order.
 */
using GalraRo.Venda.Contratos;
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento
{
    public class PedidoEcommercePutContract
    {
        public string NumeroPedidoIntegrador { get; set; }

        public int NumeroPedidoERP { get; set; }

        public int OidPlataforma { get; set; }

        /// <summary>
        /// DataEncerramento is nullable, so an update can leave the closing date empty.
        /// </summary>
        public DateTime? DataEncerramento { get; set; }

        public string StatusPedidoIntegrador { get; set; }
    }

    public class TransacaoPedidoEcommerceContract
    {

        public int Id { get; set; }

        public int NumeroPedido { get; set; }

        public int OidIdentificacao { get; set; }

        public string IdentificacaoEcommerce { get; set; }

        public double Valor { get; set; }

        public DateTime DataPagamento { get; set; }

        public int NumeroParcelas { get; set; }

        public double ValorParcelas { get; set; }

        public string NSU { get; set; }

        public string Autorizacao { get; set; }

        public string CodigoBarras { get; set; }

        public string NossoNumero { get; set; }

        public DateTime? DataVencimento { get; set; }

        public Parcela_ Parcela { get; set; }
        /// <summary>
        /// Named Parcela_ because a nested type may not share its name with the Parcela property;
        /// it carries only the installment's item number.
        /// </summary>
        public class Parcela_
        {
            public int Item { get; set; }
        }
    }
}
