/*
 * Transfer contract for a deposit: code, name and preformatted display name.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Contratos
{
	public class DepositoContract : ContractBase
	{
		public string Codigo { get; set; }
		public string Nome { get; set; }
		public string NomeFormatado { get; set; }
	}
}
