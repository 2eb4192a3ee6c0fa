/*
 * AcaoContract describes one action under a functionality. Permitido is nullable and can be true,
 * false or unset, while Selecionado is a plain bool.
 */
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class AcaoContract : ContractBase
	{
		public int Codigo { get; set; }

		public int CodigoFuncionalidade { get; set; }

		public string Descricao { get; set; }

		public bool? Permitido { get; set; }

		public bool Selecionado { get; set; }

		public string Sigla { get; set; }
	}
}
