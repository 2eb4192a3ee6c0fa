/*
 * Persistent payment record for an order: the amount, payment date, installment count and value,
 * transaction identifiers, a barcode and NossoNumero, and an optional due date. It links to the
 * ParcelaPedidoVenda it settles and uses the repository given in its DomainBaseRepository base.
 */
using System;
using GalraRo.Repositorios.Venda;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.Venda
{
	public class TransacaoPedidoEcommerce : DomainBaseRepository<TransacaoPedidoEcommerce, ITransacaoPedidoEcommerceRepository>
	{
		public virtual int Id { get; set; }
		public virtual int NumeroPedido { get; set; }
		public virtual int OidIdentificacao { get; set; }
		public virtual string IdentificacaoEcommerce { get; set; }
		public virtual double Valor { get; set; }
		public virtual DateTime DataPagamento { get; set; }
		public virtual int NumeroParcelas { get; set; }
		public virtual double ValorParcelas { get; set; }
		public virtual string NSU { get; set; }
		public virtual string Autorizacao { get; set; }
		public virtual string CodigoBarras { get; set; }
		public virtual string NossoNumero { get; set; }
		/// <summary>
		/// Nullable, so a record without a due date keeps null instead of a default date.
		/// </summary>
		public virtual DateTime? DataVencimento { get; set; }
		public virtual ParcelaPedidoVenda Parcela { get; set; }
    }
}
