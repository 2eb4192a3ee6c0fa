using System;
using System.Collections.Generic;
using GalraRo.Entidades.Financeiro;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda
{
	/// <summary>
	/// A completed sale tied to its receivables, cash entries and optional order.
	/// </summary>
	public class Venda : DomainBaseRepository<Venda, IVendaRepository>
	{
		/// <summary>
		/// OID da PRE_VENDA
		/// </summary>
		public virtual int Codigo { get; set; }

		/// <summary>
		/// OID do PEDIDO, caso exista algum associado a pre-venda.
		/// Caso contrario, utilizar o campo "OID"
		/// </summary>
		public virtual int OidDocumentoOrigem { get; set; }

		/// <summary>
		/// Receivables and cash entries are separate lists; one sale may have several of each.
		/// </summary>
		public virtual IList<ContaReceber> ContasReceber { get; set; }

		public virtual DateTime Data { get; set; }

		public virtual IList<LancamentoCaixa> LancamentosCaixa { get; set; }

		/// <summary>
		/// May be null when the pre-sale never became an order.
		/// </summary>
		public virtual Pedido Pedido { get; set; }

		public virtual string CodigoTransportadora { get; set; }

		/// <summary>
		/// Nullable because a sale can exist before its delivery is set.
		/// </summary>
		public virtual DateTime? DataEntrega { get; set; }
	}
}
