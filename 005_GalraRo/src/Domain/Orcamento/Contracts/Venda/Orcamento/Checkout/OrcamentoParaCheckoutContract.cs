/*
 * Read model of a budget ready for checkout: number, total, customer name, payment form, creation
 * date, sale and check situations, branch and installments.
 */
using GalraRo.Core.Reflection;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Checkout
{
	public class OrcamentoParaCheckoutContract
	{
		public int Numero { get; set; }

		public double Valor { get; set; }

		public string NomeCliente { get; set; }

		public int OidFormaDePagar { get; set; }

		public DateTime DataCriacao { get; set; }

		public IList<Parcela> Parcelas { get; set; }

		/// <summary>
		/// Map pairs this property with the name Situacao rather than SituacaoVenda.
		/// </summary>
		[Map("Situacao")]
		public int SituacaoVenda { get; set; }

		public int SituacaoConferencia { get; set; }

		public Filial_ Filial { get; set; }

		
		public class Parcela
		{
			public int Item { get; set; }
			
			public double Valor { get; set; }
			
			/// <summary>
			/// NumeroParcelas is a double here, while the checkout confirmation contract uses an
			/// int.
			/// </summary>
			public double NumeroParcelas { get; set; }
			
			public int OidCliente { get; set; }

			/// <summary>
			/// The dotted Map path Documento.Nome pairs a nested document name with this single
			/// string.
			/// </summary>
			[Map("Documento.Nome")]
			public string Documento { get; set; }

		}

		/// <summary>
		/// The trailing underscore is needed because a nested type may not share its name with the
		/// Filial property in the same class.
		/// </summary>
		public class Filial_
		{
			public string Codigo { get; set; }
		}
	}
}
