/*
 * Transfer contract holding a competitor's numeric Codigo and Nome.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Contratos
{
	public class ConcorrenteContract : ContractBase
	{
		public int Codigo { get; set; }
		public string Nome { get; set; }
	}
}
