/*
 * ModuloBasicoContract has the same fields as ModuloContract, but here the Funcionalidades list is
 * marked NoMap.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
	public class ModuloBasicoContract : ContractBase
	{
		public int Codigo { get; set; }

		public string Descricao { get; set; }

		public bool expandido { get; set; }

		[NoMap]
		public IList<FuncionalidadeContract> Funcionalidades { get; set; }

		public string Nome { get; set; }
	}
}
