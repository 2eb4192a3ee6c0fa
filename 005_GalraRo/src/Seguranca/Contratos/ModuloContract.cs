/*
 * ModuloContract describes a module with its functionalities, each carrying its own actions.
 * Together they form a module, functionality and action tree.
 */
using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Seguranca.Contratos
{
	public class ModuloContract : ContractBase
	{
		public int Codigo { get; set; }

		public string Descricao { get; set; }

		public bool expandido { get; set; }

		public IList<FuncionalidadeContract> Funcionalidades { get; set; }

		public string Nome { get; set; }
	}
}
