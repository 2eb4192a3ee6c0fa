/*
 * Transfer contract for a chosen payment split. The plan, installment and grace codes are
 * nullable, so each can be left unset. It also carries the entry data and the resulting
 * ParcelaContract list.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
	public class ParcelamentoContract : ContractBase
	{
		public int? CodigoCarencia { get; set; }
		public int CodigoDocumentoEntrada { get; set; }
		public int? CodigoParcela { get; set; }
		public int? CodigoPlanoPagamento { get; set; }
		public bool ComEntrada { get; set; }
		public string DescricaoPlanoPagamento { get; set; }
		public int DiasCarencia { get; set; }
		public DocumentoPlanoPagamentoContract DocumentoPlanoPagamento { get; set; }
		public string NomeDocumentoEntrada { get; set; }
		public IList<ParcelaContract> Parcelas { get; set; }
		public int QuantidadeParcelas { get; set; }
		public double ValorEntrada { get; set; }
    }
}
