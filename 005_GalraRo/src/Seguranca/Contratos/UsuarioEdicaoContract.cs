/*
 * UsuarioEdicaoContract gathers a user's actions, groups, modules, password and colours for
 * editing. The main group's name and code are mapped from the GrupoPrincipal paths into
 * NomeGrupoPrincipal and OidGrupoPrincipal.
 */
using System.Collections.Generic;
using GalraRo.Core.Reflection;

namespace GalraRo.Seguranca.Contratos
{
	public class UsuarioEdicaoContract
	{
		public IList<AcaoContract> Acoes { get; set; }

		public int Codigo { get; set; }

		public IList<UsuarioContract> Grupos { get; set; }

		public IList<ModuloContract> Modulos { get; set; }

		public string Nome { get; set; }

		[Map("GrupoPrincipal.Nome")]
		public string NomeGrupoPrincipal { get; set; }

		[Map("GrupoPrincipal.Codigo")]
		public int OidGrupoPrincipal { get; set; }

		public string Senha { get; set; }

        public bool Administrador{ get; set;}

	    public string CorFundo { get; set; }

		public string CorTexto { get; set; }
        
	}
}
