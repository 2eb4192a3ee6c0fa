/*
 * Transfer contract for a payment-plan installment option, with its grace-period entries in
 * Carencias.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
	public class ParcelaPlanoDePagamentoContract : ContractBase
	{
		public int Oid { get; set; }
		public string Nome { get; set; }
		public virtual IList<CarenciaParcelaPlanoPagamentoContract> Carencias { get; set; }

    }
}
