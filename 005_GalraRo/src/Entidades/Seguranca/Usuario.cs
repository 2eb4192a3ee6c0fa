using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Regras.Seguranca;
using GalraRo.Seguranca.Contratos;
using GalraRo.Spring.Data;
using GalraRo.Core.Exceptions;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Seguranca
{
	/// <summary>
	/// Entity for both users and groups: GrupoPrincipal and Grupos resolve to other Usuario rows,
	/// and permission checks climb through GrupoPrincipal.
	/// </summary>
	public class Usuario : DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>
	{
		private IList<UsuarioFuncionalidadeAcao> _acoes;
		private Usuario _grupoPrincipal;
		private IList<Usuario> _grupos;
		private string _menuInicialFavorito;

		public Usuario()
		{
		}

		public Usuario(object comInstance)
			: base(comInstance)
		{
		}

		public Usuario([NotNull] string dynamicInstanceClass)
			: base(dynamicInstanceClass)
		{
		}

		public virtual IList<UsuarioFuncionalidadeAcao> Acoes
		{
			get
			{
				// Only a non-empty list is cached. An empty or null result returns null and
				// queries the repository again on the next access.
				if (_acoes != null && _acoes.Any())
					return _acoes;

				var acoes = DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>.Repository.Listar(Codigo);
				return acoes != null && acoes.Any()
					? _acoes = acoes
					: null;
			}
		}

		public virtual string SenhaCriptografada { get; set; }

		public virtual bool Administrador { get; set; }

		public virtual string CorFundo { get; set; }

		public virtual string CorTexto { get; set; }

		public virtual bool BarraLateralFixada { get; set; }

		public virtual bool MenuTotalFixado { get; set; }
		public virtual int AtualizadoPor { get; set; }

		public virtual string MenuInicialFavorito
		{
			// A null, empty or whitespace value reads back as "item-venda", so this getter never
			// returns null.
			get { return !string.IsNullOrWhiteSpace(_menuInicialFavorito) ? _menuInicialFavorito : "item-venda";}
			set { _menuInicialFavorito = value; }
		}

		[JsonProperty("oid")]
		public virtual int Codigo { get; set; }

		public virtual string FiliaisAutorizadas { get; set; }

		public virtual Usuario GrupoPrincipal {
			get {
				Usuario grupoPrincipal = _grupoPrincipal;
				// A null result from Obter is not cached, so every later access repeats the lookup
				// while OidGrupoPrincipal is set.
				if (grupoPrincipal == null && OidGrupoPrincipal != null)
					grupoPrincipal = _grupoPrincipal = Repository.Obter(OidGrupoPrincipal.Value);
				return grupoPrincipal;
			}
		}

		[NotNull]
		public virtual IList<Usuario> Grupos => _grupos ?? (_grupos = Repository.ListarGrupos(this));

		public virtual string Nome { get; set; }

		public virtual GalraRo.Entidades.Empresa.Empresa Empresa { get; set; }

		public virtual GalraRo.Entidades.Empresa.FilialOrcamento Filial { get; set; }

		public virtual int? OidGrupoPrincipal { get; set; }

		/// <summary>
		///   Indica se o usuário possui um superior que não é o master nem ele mesmo
		/// </summary>
		public virtual bool PossuiUsuarioSuperior
		{
			// A superior with code 7, or the user itself, counts as no superior.
			get { return UsuarioSuperior != null && UsuarioSuperior.Codigo != 7 && UsuarioSuperior.Codigo != Codigo; }
		}

		[NotNull]
		public virtual IList<Usuario> Usuarios { get; set; }

		public virtual Usuario UsuarioSuperior { get; set; }

		/// <summary>
		///   Define se um usuário é administrador
		/// </summary>
		/// <param name="administrador"></param>
		/// <returns></returns>
		public virtual Usuario DefinirAdministrador(bool administrador)
		{
			// Changes a freshly loaded copy and saves that copy. The caller's instance keeps its
			// old value, although it is returned.
			Usuario me = Repository.Get(Codigo);
			me.Administrador = administrador;
			Repository.SaveOrUpdate(me);
			return this;
		}

		public virtual Usuario DefinirCoresGrid(string corFundo, string corTexto)
		{
			Usuario me = Repository.Get(Codigo);
			me.CorFundo = corFundo;
            me.CorTexto = corTexto;
			Repository.SaveOrUpdate(me);
			return this;
		}

		public virtual Usuario DefinirBarraLateralFixada(bool fixada)
		{
			Usuario me = Repository.Get(Codigo);
			me.BarraLateralFixada = fixada;
			Repository.SaveOrUpdate(me);
			return this;
		}

		public virtual Usuario DefinirMenuTotalFixado(bool fixado)
		{
			Usuario me = Repository.Get(Codigo);
			me.MenuTotalFixado = fixado;
			Repository.SaveOrUpdate(me);
			return this;
		}

		public virtual Usuario DefinirMenuInicialFavorito(string menu)
		{
			Usuario me = Repository.Get(Codigo);
			me.MenuInicialFavorito = menu;
			Repository.SaveOrUpdate(me);
			return this;
		}

		public virtual Usuario DefinirGrupoPrincipal(int codigoGrupo)
		{
			Rules.DefinirGrupoPrincipal(this, codigoGrupo);
			return this;
		}

		public virtual Usuario DefinirGrupos(IList<UsuarioContract> grupos)
		{
			// A null or empty list leaves the groups unchanged.
			if (grupos == null || !grupos.Any())
				return this;

			foreach (UsuarioContract grupo in grupos)
			{
				// Entries that are neither new nor excluded are skipped. An entry flagged both new
				// and excluded is added, not removed.
				if (!grupo.novo && grupo.Excluido)
					Rules.ExcluirGrupo(this, grupo.Codigo);
				else if (grupo.novo)
					Rules.AdicionarGrupo(this, grupo.Codigo);
			}
			return this;
		}

		public virtual Usuario DefinirPermissoes(IList<ModuloContract> modulos)
		{
			if (modulos == null || !modulos.Any())
				return this;

			// Deferred query: Any() and the foreach each enumerate the modules.
			IEnumerable<FuncionalidadeContract> funcionalidades = modulos.SelectMany(m => m.Funcionalidades);
			if (!funcionalidades.Any())
				return this;

			foreach (FuncionalidadeContract funcionalidade in funcionalidades)
			{
				foreach (AcaoContract acao in funcionalidade.AcoesCadastro)
				{
					// verificar se já tem cadastrado para atualizar sem duplicar
					UsuarioFuncionalidadeAcao obj =
						DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>.Repository.Obter(Codigo, funcionalidade.Codigo, acao.Codigo);
                    // An existing record is updated in place, so each user/functionality/action
                    // keeps a single row.
                    if (obj == null)
					{
						Funcionalidade fun = DomainBaseNoRules<Funcionalidade, IFuncionalidadeRepository>.Repository.Obter(funcionalidade.Codigo);
						Acao aca = DomainBaseNoRules<Acao, IAcaoRepository>.Repository.Obter(acao.Codigo);
						obj = new UsuarioFuncionalidadeAcao(Codigo, fun, aca);
					}
					else
					{
						// An existing record must have both Acao and Funcionalidade loaded. Items
						// earlier in the loop are already flushed when this throws.
						if (obj.Acao == null)
						{
							throw new DomainLayerException("Não foi possível obter o UsuarioFuncionalidadeAcao corretamente - Acao não retornou corretamente="+acao.Codigo);
						}
						if (obj.Funcionalidade == null)
						{
							throw new DomainLayerException("Não foi possível obter o UsuarioFuncionalidadeAcao corretamente - Funcionalidade não retornou corretamente="+funcionalidade.Codigo);
						}
					}

					obj.Permitido = acao.Permitido;
					obj.SaveOrUpdate();
					// Flushes after every item, so each permission is written immediately rather
					// than in one batch at the end.
					obj.Flush();
				}
			}
			return this;
		}

		public virtual Usuario DefinirSenha(string senha)
		{
			Rules.DefinirSenha(this, senha);
			return this;
		}

		public static Usuario ObterPelaDll(int codigo)
		{
			var u = Repository.ObterPelaDll(codigo);
			// Throws instead of returning null, so callers never need a null check.
			if (u == null)
				throw new Exception(string.Format("Usuário {0} não encontrado.", codigo));

			return u;
		}

		public static Usuario Obter(int codigo)
		{
			var u = Repository.Obter(codigo);
			if (u == null)
				throw new Exception(string.Format("Usuário {0} não encontrado.", codigo));

			return u;
		}

		public virtual void Salvar()
		{
		    // A null OidGrupoPrincipal passes, because lifted comparisons with null are false.
		    // Values up to 7 are rejected except 1.
		    if (OidGrupoPrincipal <= 7 && OidGrupoPrincipal != 1)
		    {
		        throw new GalraRo.Core.Exceptions.DomainLayerException("Grupo principal do usuário não foi definido");
		    }
            // Stamped with the logged-in user before saving, so every save through this method
            // records who made it.
            AtualizadoPor = GalraRo.Security.UsuarioLogado.Current.UserCredential.OidUsuario;
			Rules.SalvarPelaDll(this);
		}
        
		/// <summary>
		/// Metodo que salva o item independente de inserir ou atualizar
		/// </summary>
		/// <remarks>Salva o item</remarks>
		public virtual void SalvarOuAtualizar() {
			Repository.SaveOrUpdate(this);
		}

		/// <summary>
		///   Verifica se o usuário tem permissão para executar determinada ação de uma funcionalidade
		/// </summary>
		/// <param name="siglaFuncionalidade"></param>
		/// <param name="siglaAcao"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoAcao(string siglaFuncionalidade, string siglaAcao, bool validarAncestral = true)
		{
			// carrega dados do banco sempre, pois usuario está no container, diferente entre uma requisicao e outra, não utiliza cash nativo   
			Usuario usuario = Repository.Get(Codigo);
			// Administrators get true before the sigla is looked up, so an unknown functionality
			// or action never throws for them.
			if (usuario != null && usuario.Administrador)
				return true;

			bool permitido = false;
			int codigoAcao = 0;

			// localiza pela sigla a funcionalidade
			Funcionalidade funcionalidade = DomainBaseNoRules<Funcionalidade, IFuncionalidadeRepository>.Repository.Obter(siglaFuncionalidade);
			if (funcionalidade == null)
				throw new DomainLayerException("Não foi encontrado funcionalidade '" + siglaFuncionalidade + "'");

			// These four siglas map to fixed action codes without a lookup. Any other sigla is
			// resolved within the functionality and throws if it is not found.
			switch (siglaAcao)
			{
				case "CONSULTAR":
					codigoAcao = 1;
					break;
				case "INCLUIR":
					codigoAcao = 2;
					break;
				case "ALTERAR":
					codigoAcao = 3;
					break;
				case "EXCLUIR":
					codigoAcao = 4;
					break;
				default:
					// localiza pela sigla a acao
					var acao = DomainBaseNoRules<Acao, IAcaoRepository>.Repository.Obter(funcionalidade.Codigo, siglaAcao);
					if (acao == null)
						throw new DomainLayerException("Não foi encontrado ação '" + siglaAcao + "'");

					codigoAcao = acao.Codigo;
					break;
			}

			if (codigoAcao > 0)
				permitido = VerificarPermissaoAcao(funcionalidade.Codigo, codigoAcao, validarAncestral) ?? false;

			return permitido;
		}

		/// <summary>
		///   Verifica se o usuário tem permissão para a funcionalidade
		/// </summary>
		/// <param name="siglaFuncionalidade"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoFuncionalidade(string siglaFuncionalidade, bool validarAncestral = true)
		{
			// carrega dados do banco sempre, pois usuario está no container, diferente entre uma requisicao e outra, não utiliza cash nativo
			Usuario usuario = Repository.Get(Codigo);
			// Administrators get true even when the sigla does not exist.
			if (usuario != null && usuario.Administrador)
				return true;

			// localiza pela sigla a funcionalidade
			Funcionalidade funcionalidade = DomainBaseNoRules<Funcionalidade, IFuncionalidadeRepository>.Repository.Obter(siglaFuncionalidade);
			if (funcionalidade == null)
			{
				throw new DomainLayerException("Não foi encontrado funcionalidade '" + siglaFuncionalidade + "'");
			}

			// verifica se tem a funcionalidade
			return VerificarPermissaoFuncionalidade(funcionalidade.Codigo, validarAncestral);
		}


		/// <summary>
		///   Verifica se o usuário tem permissão para executar determinada ação na funcionalidade
		/// </summary>
		/// <param name="codigoFuncionalidade"></param>
		/// <param name="codigoAcao"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoAcao(int codigoFuncionalidade, int codigoAcao, bool validarAncestral = true)
		{
			// carrega dados do banco sempre, pois usuario está no container, diferente entre uma requisicao e outra, não utiliza cash nativo
			Usuario usuario = Repository.Get(Codigo);
			if (usuario != null && usuario.Administrador)
				return true;

			Acao acao = DomainBaseNoRules<Acao, IAcaoRepository>.Repository.Get(codigoAcao);
			// An unknown action code gives null (undecided), not false.
			return acao == null ? null : VerificarPermissaoAcao(codigoFuncionalidade, acao, validarAncestral);
		}

		/// <summary>
		///   Verifica se o usuário tem permissão para a funcionalidade com qualquer ação
		/// </summary>
		/// <param name="codigoFuncionalidade"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoFuncionalidade(int codigoFuncionalidade, bool validarAncestral = true)
		{
			// carrega dados do banco sempre, pois usuario está no container, diferente entre uma requisicao e outra, não utiliza cash nativo
			Usuario usuario = Repository.Get(Codigo);
			if (usuario != null && usuario.Administrador)
				return true;

			return VerificarPermissaoFuncionalidadeQualquerAcao(codigoFuncionalidade, validarAncestral);
		}

		/// <summary>
		///   Verifica se o usuário tem permissão para executar determinada ação
		/// </summary>
		/// <param name="codigoFuncionalidade"></param>
		/// <param name="acao"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoAcao(int codigoFuncionalidade, Acao acao, bool validarAncestral = true)
		{
			UsuarioFuncionalidadeAcao ufa = DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>.Repository.Obter(Codigo,
			                                                                                     codigoFuncionalidade,
			                                                                                     acao.Codigo);
			// The user's own explicit true or false wins. With validarAncestral off, the result is
			// that record's value, or null when there is no record.
			if ((ufa != null) && (ufa.Permitido.HasValue) || !validarAncestral)
				return ufa == null ? (bool?)null : ufa.Permitido;

			// The chain stops with null when there is no main group, the group is 7 or the user
			// itself, or the group cannot be loaded. The recursive call uses the default
			// validarAncestral, so it keeps climbing.
			return OidGrupoPrincipal == null ||
			       OidGrupoPrincipal.Value == 7 ||
			       OidGrupoPrincipal.Value == Codigo ||
			       GrupoPrincipal == null
				       ? null
				       : GrupoPrincipal.VerificarPermissaoAcao(codigoFuncionalidade, acao);
		}

		/// <summary>
		///   Verifica se o usuário tem permissão para a funcionalidade com qualquer tipo de ação
		///   Útil na apresentação dos itens no menu. Se o usuário puder modificar ou excluir seu programas, ele poderá visualiza-los
		/// </summary>
		/// <param name="codigoFuncionalidade"></param>
		/// <param name="validarAncestral">Checa o usuário principal na busca do acesso (caso o atual esteja sem acesso ou N/A)</param>
		/// <returns></returns>
		public virtual bool? VerificarPermissaoFuncionalidadeQualquerAcao(int codigoFuncionalidade, bool validarAncestral = true)
		{
			bool hasWithoutAccess;
			// Recupera para este usuário 
			bool permitido = DomainBaseRepository<UsuarioFuncionalidadeAcao, IUsuarioFuncionalidadeAcaoRepository>.Repository.Obter(Codigo, codigoFuncionalidade,
			                                                                      out hasWithoutAccess);
			// Only a true result without hasWithoutAccess, for a code above 1, falls through to
			// the main group. A false result is returned as is and is never inherited.
			if ((!permitido) || (permitido && (hasWithoutAccess || Codigo <= 1)))
				return permitido;

			// With validarAncestral off, no record gives null, as in VerificarPermissaoAcao.
			if (!validarAncestral)
				return null;

			return OidGrupoPrincipal == null ||
			       OidGrupoPrincipal.Value == 7 ||
			       OidGrupoPrincipal.Value == Codigo ||
			       GrupoPrincipal == null
				       ? null
				       : GrupoPrincipal.VerificarPermissaoFuncionalidadeQualquerAcao(codigoFuncionalidade);
		}
	}
}
