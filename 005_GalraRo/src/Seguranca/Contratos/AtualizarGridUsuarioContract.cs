/*
 * AtualizarGridUsuarioContract names a grid by user code, module and grid name, and carries the
 * column list to apply to it.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class AtualizarGridUsuarioContract : ContractBase
	{

		public int CodigoUsuario { get; set; }

		public IList<ColunaGridContract> Colunas { get; set; }

		public string Modulo { get; set; }

		public string NomeGrid { get; set; }

	}
}
