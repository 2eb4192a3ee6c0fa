/*
 * ObterGridUsuarioContract identifies one grid by user code, module and grid name.
 */
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class ObterGridUsuarioContract : ContractBase
	{

		public int CodigoUsuario { get; set; }

		public string Modulo { get; set; }

		public string NomeGrid { get; set; }

	}
}
