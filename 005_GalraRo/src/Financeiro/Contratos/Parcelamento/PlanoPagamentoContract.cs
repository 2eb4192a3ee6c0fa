/*
 * Transfer contract for a payment plan with a string code.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
	public class PlanoPagamentoContract : ContractBase
	{
		public string Codigo { get; set; }
		public string Nome { get; set; }
	}
}
