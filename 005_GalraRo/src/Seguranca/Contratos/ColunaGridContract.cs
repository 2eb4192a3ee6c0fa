/*
 * ColunaGridContract describes a grid column, with Codigo and Nome mapped from the Coluna paths
 * and separate Permitido and Selecionada flags.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
	public class ColunaGridContract : ContractBase
	{
		[Map("Coluna.Codigo")]
		public int Codigo { get; set; }

		[Map("Coluna.Nome")]
		public string Nome { get; set; }

		public bool Permitido { get; set; }

		public bool Selecionada { get; set; }
	}
}
