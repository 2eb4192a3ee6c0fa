/*
 * UsuarioContract describes a user or group. Grupos nests further UsuarioContract items and is
 * marked NoMap. The lowercase flags novo, selecionado and expandido sit beside Excluido and
 * Externo.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
	public class UsuarioContract : ContractBase
	{
		public int Codigo { get; set; }

		public bool Excluido { get; set; }

		public bool expandido { get; set; }

		[NoMap]
		public IList<UsuarioContract> Grupos { get; set; }

		public string Nome { get; set; }

		public bool novo { get; set; }

		public bool selecionado { get; set; }

        public bool Externo{ get; set; }
	}
}
