/*
 * ListarTemplatesRelatorioContract filters report templates by user code, branch code, and the
 * action and functionality siglas.
 */
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class ListarTemplatesRelatorioContract : ContractBase
	{
		public int CodigoUsuario { get; set; }
		public string CodigoFilial { get; set; }

		public string SiglaAcao { get; set; }

		public string SiglaFuncionalidade { get; set; }
	}
}
