/*
 * FuncionalidadeContract describes a functionality, with its actions in AcoesCadastro. The
 * lowercase expandido property is kept under that name.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class FuncionalidadeContract : ContractBase
	{


		public IList<AcaoContract> AcoesCadastro { get; set; }
		public int Codigo { get; set; }

		public string Descricao { get; set; }

		public bool expandido { get; set; }

		public string Sigla { get; set; }


	}
}
