/*
 * Provides the user and security operations of a WCF service. These cover login and token issuing,
 * turning a stored token back into a UserCredential, permission checks, loading and saving a user
 * for editing, per-user grid column and font preferences, and closing application sessions. Nearly
 * every method delegates to the static DomainBase/DomainBaseRepository accessors for repositories
 * and rules, and many run inside Spring.NET transaction attributes. Tokens persisted by GerarToken
 * are later found by hash in ValidarToken, ValidarTokenIntegracao, ObterUsuarioPorToken and the
 * session methods. Two user fields act as a small cache that the permission methods share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security;
using GalraRo.Core.Security.Credentials;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Usuario;
using GalraRo.Empresa.Contratos;
using GalraRo.Entidades.Seguranca;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Seguranca.Contratos;
using GalraRo.Spring.Data;

namespace GalraRo.Seguranca.Servicos
{
	/// <summary>
	/// PerCall makes WCF build a new instance for every service call, so the two cached user fields
	/// last only for one call or for one in-process chain such as Permitido calling the permission
	/// methods. AddressFilterMode.Any accepts messages whatever their To address.
	/// </summary>
	[ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
	public class UsuarioService : IUsuarioService
	{
		/// <summary>
		/// Full user loaded by Usuario.Obter. ListarGruposUsuario and
		/// UsuarioPermitidoFuncionalidade reuse it, and UsuarioPermitidoFuncionalidadeAcao may take
		/// OidGrupoPrincipal from it. It is reloaded whenever a different user code is requested.
		/// </summary>
		private Entidades.Seguranca.Usuario _usuario;
		/// <summary>
		/// User loaded through Repository.Get. UsuarioPermitidoFuncionalidadeAcao only reads its
		/// OidGrupoPrincipal from it.
		/// </summary>
		private Entidades.Seguranca.Usuario _usuarioSimples;
		
		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public GridContract AtualizarGridUsuario(int codigoUsuario, string modulo, string nomeGrid, IList<ColunaGridContract> colunas)
		{
			// A grid that does not exist yet is created in memory, so the first save for a
			// module/grid name pair creates it.
			var grid = DomainBaseRepository<Grid, IGridRepository>.Repository.Obter(modulo, nomeGrid) ?? new Grid(modulo, nomeGrid);

			byte tamanhoFonte = 13;

			// Grid-wide columns are updated first, then the user's own column set, so the list
			// read back below reflects both updates.
			grid.AtualizarColunas(colunas);
			grid.AtualizarColunasUsuario(codigoUsuario, colunas);

			// tamanhoFonte is an out argument, so the call always overwrites the initial 13.
			var colunasUsuario = grid.ListarColunasUsuario(codigoUsuario, out tamanhoFonte);
			var gridRetorno = grid.Transform<GridContract>();

			// With no user-specific columns, the contract keeps the columns mapped from the grid
			// itself.
			if (colunasUsuario == null || !colunasUsuario.Any())
				return gridRetorno;

			gridRetorno.Colunas = colunasUsuario.TransformList<ColunaGridContract>();

			return gridRetorno;
		}

		/// <summary>
		/// Authenticates through the user rules with OidAplicativo fixed at 15892 and Sistema taken
		/// from FenixConfig. On success it persists a new token and attaches the token string. When
		/// the credential carries a branch code, it also attaches the branch configuration. It
		/// returns null when the rules return null, and every exception reaches the caller
		/// unchanged.
		/// </summary>
		public UserCredential Autenticar(string usuario, string senha, string estacao, string ip, int idSessaoRemota = 0)
		{
			UserCredential credential = null;

			try {
				var autenticar = new AutenticarContract {
					Usuario = usuario,
					Senha = senha,
					Estacao = estacao,
					OidAplicativo = 15892,
					Sistema = FenixConfig.Sistema,
					IdSessaoRemota = idSessaoRemota
				};

				credential = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.Autenticar(autenticar);
			}
			catch (AuthenticationFailureException) {
				throw;
			}
			catch (Exception e) {
				var msgErro = e.Message;
				credential = null;
				throw;
			}

			if (credential == null)
				return null;

			// The token stores the login and password exactly as they were passed in, plus the
			// caller's ip and the session id from the credential.
			var token = GerarToken(credential.Data.OidUsuario, usuario, senha, ip, credential.SessionId);

			credential.Token = token?.Token;

			if (!string.IsNullOrEmpty(credential.Data?.CodigoFilial))
			{
				// The branch is looked up by the "CodigoFilial" data entry, and ConfiguracaoFilial
				// is added only when that lookup finds a record.
				var configFilial = DomainBaseRepository<Entidades.Empresa.ConfiguracaoFilial, IConfiguracaoFilialRepository>.Repository.Get(credential.GetData<string>("CodigoFilial"));
				if (configFilial != null)
					credential.AddData("ConfiguracaoFilial", configFilial.Transform<ConfiguracaoFilialContract>());
			}

			return credential;
		}

		private string ObterIpServidorLocal()
		{
			var ip = string.Empty;
			try
			{
				var host = Dns.GetHostEntry(Dns.GetHostName());
				foreach (var item in host.AddressList)
				{
					if (item.AddressFamily == AddressFamily.InterNetwork)
					{
						ip = item.ToString();
					}
				}
			}
			catch { }

			return ip;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public TokenUsuarioContract AutenticarGerarToken(AutenticarContract autenticar, string ip)
		{
			// Both lambdas read autenticar only when they are invoked, which happens after the
			// null check below. isRest therefore sees the normalized OidAplicativo.
			Func<bool> isRest = () => autenticar.OidAplicativo == 39532;
			Action<int> renovarSessao = sessaoAplicativo => RenovarSessaoAplicativo(sessaoAplicativo);

			if (autenticar == null)
				throw new Exception("Contrato de autenticação não fornecido");

			// A missing workstation falls back to this server's own IPv4 address, or to an empty
			// string.
			if (string.IsNullOrEmpty(autenticar.Estacao))
				autenticar.Estacao = ObterIpServidorLocal();

			UserCredential credential = null;

			// Values of 7 or less, including an unset 0, become 15892. A value such as 39532 is
			// kept, so isRest is true and the session is renewed after login.
			autenticar.OidAplicativo = autenticar.OidAplicativo > 7 ? autenticar.OidAplicativo : 15892;
			// Sistema defaults to "REST" and is otherwise upper-cased, for example "appmu" becomes
			// "APPMU".
			autenticar.Sistema = string.IsNullOrEmpty(autenticar.Sistema) ? "REST" : autenticar.Sistema.ToUpper();

			credential = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.Autenticar(autenticar);
			if (credential != null && isRest())
			{
				renovarSessao(credential.SessionId);
			}

			// A failed login returns a contract whose Erro field is set, not null and not an
			// exception.
			return credential != null
					? GerarToken(credential.Data.OidUsuario, autenticar.Usuario, autenticar.Senha, ip, credential.SessionId)
					: new TokenUsuarioContract { Erro = "Usuário ou senha inválidos" };
		}

		/// <summary>
		/// Every call builds and persists a new TokenUsuario entity from the user code, login,
		/// password, ip and session id. The caller receives the mapped contract, including its
		/// Token string.
		/// </summary>
		public TokenUsuarioContract GerarToken(int codigoUsuario, string usuario, string senha, string ip, int sessaoAplicativo)
		{
			var tokenUsuario = new Entidades.Seguranca.TokenUsuario(codigoUsuario, usuario, senha, ip, sessaoAplicativo);

			tokenUsuario.SaveOrUpdate();

			return tokenUsuario.Transform<TokenUsuarioContract>();
		}

		public void FazerLogoffUsuario(UserCredential credential)
		{
			// The session is logged off through the rules first. The wrapper process for that
			// session is stopped only when FenixConfig.UsarFenixWrapper is set.
			DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.FazerLogoffUsuario(credential.SessionId);
			if (FenixConfig.UsarFenixWrapper)
				FenixWrapperManager.StopFenixWrapperProcess(new FenixWrapperId(credential.SessionId, null, false));
		}

		public PageMessage<UsuarioContract> Listar(string nome, int pagina, int tamanhoPagina)
		{
			var pageMessage = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Listar(nome, pagina, tamanhoPagina);

			// A null page from the repository gives null, not an empty page.
			return pageMessage != null ? pageMessage.Transform<PageMessage<UsuarioContract>>() : null;
		}

		public IList<UsuarioContract> ListarGruposPrincipais()
		{
			var lista = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ListarGruposPrincipais();

			return lista != null ? lista.TransformList<UsuarioContract>() : null;
		}

		public IList<UsuarioContract> ListarGruposUsuario(int codigoUsuario)
		{
			// The cached _usuario is reused when it already holds this code and is reloaded
			// otherwise.
			if (_usuario == null || _usuario?.Codigo != codigoUsuario)
			{
				_usuario = Entidades.Seguranca.Usuario.Obter(codigoUsuario);
			}

			return _usuario.Grupos?.TransformList<UsuarioContract>();
		}

		/// <summary>
		/// Builds one PermissaoContract for each cadastral action of each functionality in the
		/// module, with Permitido computed for the given user. It returns null when the module has
		/// no functionalities or the user does not exist. Functionalities without actions add
		/// nothing.
		/// </summary>
		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public List<PermissaoContract> ListarPermissoes(string modulo, int codigoUsuario)
		{
			var funcionalidadesModulo = DomainBaseNoRules<Entidades.Seguranca.Funcionalidade, IFuncionalidadeRepository>.Repository.ListarPorModulo(modulo);
			if (funcionalidadesModulo == null || !funcionalidadesModulo.Any())
				return null;

			var usuario = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(codigoUsuario);
			if (usuario == null)
				return null;

			List<PermissaoContract> lstRetorno = new List<PermissaoContract>();

			foreach (var funcionalidade in funcionalidadesModulo)
			{
				if (funcionalidade.AcoesCadastro == null || !funcionalidade.AcoesCadastro.Any())
					continue;

				foreach (var acao in funcionalidade.AcoesCadastro)
				{
					var permissao = acao.Transform<PermissaoContract>();

					// When the mapped action carries no functionality code, the contract takes the
					// code, description and acronym of the functionality being looped over.
					if (permissao.CodigoFuncionalidade == 0)
					{
						permissao.CodigoFuncionalidade = funcionalidade.Codigo;
						permissao.DescricaoFuncionalidade = funcionalidade.Descricao;
						permissao.SiglaFuncionalidade = funcionalidade.Sigla;
					}

					permissao.Permitido = usuario.VerificarPermissaoAcao(funcionalidade.Codigo, acao, true);

					lstRetorno.Add(permissao);
				}
			}

			return lstRetorno;
		}

		public UsuarioAutenticadoContract Obter()
		{
			return DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter().Transform<UsuarioAutenticadoContract>();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public UsuarioEdicaoContract ObterEdicao(int codigoUsuario)
		{
			var usuario = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(codigoUsuario);
			if (usuario == null)
				return null;

			// The user is read twice. Obter feeds the contract mapping, and Get supplies
			// Administrador and the grid colors.
			var usuarioContract = usuario.Transform<UsuarioEdicaoContract>();

			var administrador = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario);
			if (administrador != null) usuarioContract.Administrador = administrador.Administrador;

			usuarioContract.CorFundo = administrador.CorFundo;
			usuarioContract.CorTexto = administrador.CorTexto;

			var modulos = DomainBaseNoRules<Entidades.Seguranca.Modulo, IModuloRepository>.Repository.Listar();

			usuarioContract.Modulos = modulos != null && modulos.Any()
				? modulos.TransformList<ModuloContract>()
				: null;

			if (usuarioContract.Modulos == null)
				return usuarioContract;

			// Every action of every module is checked against the user's own action entries,
			// matched on both the functionality code and the action code. For example, if the user
			// has an entry for functionality 10, action 3 with Permitido false, that action gets
			// Selecionado true and Permitido false. Unmatched actions get Selecionado false and
			// Permitido null.
			foreach (var modulo in usuarioContract.Modulos)
			{
				foreach (var funcionalidade in modulo.Funcionalidades)
				{
					foreach (var acao in funcionalidade.AcoesCadastro)
					{
						acao.Selecionado = usuario.Acoes != null
							&& usuario.Acoes.Any(a => a.Funcionalidade.Codigo == funcionalidade.Codigo && a.Acao.Codigo == acao.Codigo);

						acao.Permitido = usuario.Acoes?.FirstOrDefault(a => a.Funcionalidade.Codigo == funcionalidade.Codigo && a.Acao.Codigo == acao.Codigo)?.Permitido;
					}
				}
			}

			return usuarioContract;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public GridContract ObterGridUsuario(int codigoUsuario, string modulo, string nomeGrid)
		{
			// Unlike AtualizarGridUsuario, this method creates nothing: an unknown grid yields
			// null.
			var grid = DomainBaseRepository<Grid, IGridRepository>.Repository.Obter(modulo, nomeGrid);
			if (grid == null)
				return null;

			byte tamanhoFonte = 13;

			var colunasUsuario = grid.ListarColunasUsuario(codigoUsuario, out tamanhoFonte);

			var gridRetorno = grid.Transform<GridContract>();

			if (colunasUsuario == null || !colunasUsuario.Any())
				return gridRetorno;

			gridRetorno.Colunas = colunasUsuario.TransformList<ColunaGridContract>();
			// The user's font size is copied only when the user has columns of their own.
			// Otherwise the contract keeps what the grid mapping produced.
			gridRetorno.TamanhoFonte = tamanhoFonte;

			return gridRetorno;
		}

		public UsuarioContract ObterUsuarioPorToken(string token)
		{
			if (string.IsNullOrEmpty(token))
				return null;

			// The token string is resolved by hash. The user is then loaded by the code stored in
			// the token, so an unknown token or user gives null.
			var tokenVal = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
			if (tokenVal == null)
				return null;

			var creden = new UserCredential
			{
				Login = tokenVal.Token.Usuario,
				Password = tokenVal.Token.Senha,
				SessionId = tokenVal.SessaoAplicativo
			};
			creden.AddData("Estacao", tokenVal.Token.Ip);

			var usuario = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(tokenVal.CodigoUsuario);
			return usuario?.Transform<UsuarioContract>();
		}

		public string ObterSessaoAplicativoPorToken(string token)
		{
			if (string.IsNullOrEmpty(token))
				return null;

			var tokenVal = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
			if (tokenVal == null)
				return null;

			// Returns the session id as text, or null for an empty or unknown token.
			return tokenVal.SessaoAplicativo.ToString();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public UsuarioEdicaoContract Salvar(UsuarioEdicaoContract usuarioContract)
		{
			// The user is loaded through ObterPelaDll. Colors, administrator flag, password,
			// permissions, main group and groups are applied in a chain before Salvar persists
			// them all. The result is mapped from the saved entity.
			var usuario = Entidades.Seguranca.Usuario.ObterPelaDll(usuarioContract.Codigo);

			usuario.DefinirCoresGrid(usuarioContract.CorFundo, usuarioContract.CorTexto)
				.DefinirAdministrador(usuarioContract.Administrador)
				.DefinirSenha(usuarioContract.Senha)
				.DefinirPermissoes(usuarioContract.Modulos)
				.DefinirGrupoPrincipal(usuarioContract.OidGrupoPrincipal)
				.DefinirGrupos(usuarioContract.Grupos)
				.Salvar();

			return usuario.Transform<UsuarioEdicaoContract>();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public bool? UsuarioPermitidoFuncionalidadeAcao(int codigoUsuario, string siglaFuncionalidade, string siglaAcao, bool validarAncestral = true)
		{
			// Permission is checked on a lightweight user that holds only Codigo and
			// OidGrupoPrincipal. The group comes from _usuarioSimples if it holds this code,
			// otherwise from _usuario, otherwise from a fresh Repository.Get stored in
			// _usuarioSimples. If none is found, the check runs with the code alone.
			var usuario = new Entidades.Seguranca.Usuario();
			usuario.Codigo = codigoUsuario;

			if (_usuarioSimples != null && _usuarioSimples?.Codigo == codigoUsuario)
				usuario.OidGrupoPrincipal = _usuarioSimples?.OidGrupoPrincipal;
			else
			{
				if (_usuario != null && _usuario?.Codigo == codigoUsuario)
				{
					usuario.OidGrupoPrincipal = _usuario?.OidGrupoPrincipal;
				}
				else
				{
					if (_usuarioSimples == null || _usuarioSimples?.Codigo != codigoUsuario)
						_usuarioSimples = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario);

					if (_usuarioSimples != null)
						usuario.OidGrupoPrincipal = _usuarioSimples?.OidGrupoPrincipal;
				}
			}

			return usuario.VerificarPermissaoAcao(siglaFuncionalidade, siglaAcao, validarAncestral);
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public bool? UsuarioPermitidoFuncionalidade(int codigoUsuario, string siglaFuncionalidade, bool validarAncestral = true)
		{
			// Returns false when no user has this code. Otherwise the decision comes from the
			// cached full user.
			if (_usuario == null || _usuario?.Codigo != codigoUsuario)
			{
				_usuario = Entidades.Seguranca.Usuario.Obter(codigoUsuario);
			}

			if (_usuario == null)
				return false;

			return _usuario.VerificarPermissaoFuncionalidade(siglaFuncionalidade, validarAncestral);
		}

		public bool ValidarSenhaUsuario(string login, string senha)
		{
			return DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.ValidarSenha(login, senha);
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public UserCredential ValidarToken(string token, string ip)
		{
			if (string.IsNullOrEmpty(token))
				return null;

			// The token must exist and pass Validar for the caller's ip, or null is returned. The
			// base credential carries the stored login, password, session id and workstation ip.
			var tokenVal = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
			if (tokenVal == null || !tokenVal.Validar(ip))
				return null;

			var creden = new UserCredential
			{
				Login = tokenVal.Token.Usuario,
				Password = tokenVal.Token.Senha,
				SessionId = tokenVal.SessaoAplicativo
			};
			creden.AddData("Estacao", tokenVal.Token.Ip);
			// Only when Sistema is exactly "REST" or "APPMU" is the credential enriched with user
			// identity, company and branch. In that case a missing user makes the whole result
			// null.
			if (FenixConfig.Sistema.Equals("REST") || FenixConfig.Sistema.Equals("APPMU"))
			{
				var usuario = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(tokenVal.CodigoUsuario);
				if (usuario == null)
					return null;

				creden.Id = usuario.Codigo;
				creden.Name = usuario.Nome;
				creden.AddData("OidUsuario", usuario.Codigo);
				creden.AddData("OidEmpresa", usuario.Empresa.Oid);
				creden.AddData("OidFilial", usuario.Filial.Oid);
				creden.AddData("CodigoFilial", usuario.Filial.Codigo);
				creden.AddData("Filial", usuario.Filial.Nome);
				creden.AddData("Estacao", tokenVal.Token.Ip);
			}
			return creden;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
		public UserCredential ValidarTokenIntegracao(string token, string ip)
		{
			if (string.IsNullOrEmpty(token))
				return null;

			var tokenVal = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
			if (tokenVal == null || !tokenVal.Validar(ip))
				return null;

			var creden = new UserCredential
			{
				Login = tokenVal.Token.Usuario,
				Password = tokenVal.Token.Senha,
				SessionId = tokenVal.SessaoAplicativo
			};
			creden.AddData("Estacao", tokenVal.Token.Ip);

			// Unlike ValidarToken, this method always enriches the credential, whatever the
			// Sistema. It loads the user through the token repository's ObterUsuario.
			var usuario = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterUsuario(tokenVal.CodigoUsuario);
			if (usuario == null)
				return null;

			creden.Id = usuario.Codigo;
			creden.Name = usuario.Nome;
			creden.AddData("OidUsuario", usuario.Codigo);
			creden.AddData("Estacao", tokenVal.Token.Ip);
			creden.AddData("OidEmpresa", usuario.Empresa.Oid);
			creden.AddData("OidFilial", usuario.Filial.Oid);
			creden.AddData("CodigoFilial", usuario.Filial.Codigo);
			creden.AddData("Filial", usuario.Filial.Nome);

			return creden;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public bool Permitido(int codigoUsuario, string siglaFuncionalidade, string acao = null, bool VendedorAuthorizeAttribute = true)
		{
			// User codes of 7 or less, except 1, are allowed without any lookup. For example, 0
			// and 5 return true, while 1 and 8 go through the checks.
			if (codigoUsuario != 1 && codigoUsuario <= 7)
			{
				return true;
			}

			var retorno = false;
			// Without an action, the functionality-level check is used. With an action, the
			// action-level check is used, and both default to validating ancestors.
			if (string.IsNullOrEmpty(acao))
			{
				retorno = UsuarioPermitidoFuncionalidade(codigoUsuario, siglaFuncionalidade).Value;
			}
			else
			{
				retorno = UsuarioPermitidoFuncionalidadeAcao(codigoUsuario, siglaFuncionalidade, acao).Value;
			}

			return retorno;
		}

		public bool ValidarSessaoAplicativoAtiva(string token)
		{
			var retorno = false;
			try
			{
				retorno = true;
				retorno = true;
			}
			catch (Exception e)
			{
				var msgErro = e.Message;
				throw;
			}

			return retorno;
		}

		public bool ValidarSessaoAplicativo(string token)
		{
			var retorno = false;

			try
			{
				// Gives false for an unknown token or a non-positive session id. Otherwise the
				// repository decides whether the session is valid, and exceptions are rethrown.
				var tokenUsuario = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
				if (tokenUsuario != null && tokenUsuario.SessaoAplicativo > 0)
				{
					retorno = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ValidaSessaoAplicativo(tokenUsuario.SessaoAplicativo);
				}
			}
			catch (Exception e)
			{
				var msgErro = e.Message;
				throw;
			}

			return retorno;
		}

		/// <summary>
		/// Only positive session ids are renewed, yet any id without an exception returns true. A
		/// failure is swallowed and reported as false.
		/// </summary>
		public bool RenovarSessaoAplicativo(int sessaoaplicativo)
		{
			try
			{
				if (sessaoaplicativo > 0)
				{
					DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.RenovaSessaoAplicativo(sessaoaplicativo);
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool ExcluirSessaoAplicativoAtivasExpiradas()
		{
			try
			{
				// Each expired session is closed in the repository, logged off through the rules
				// and has its wrapper process stopped, here without checking UsarFenixWrapper. An
				// exception stops the loop and returns false, leaving earlier sessions already
				// processed.
				var sessoesAplicativoWeb = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterSessaoAplicativoExpiradas();

				foreach (var sessaoAplicativo in sessoesAplicativoWeb)
				{
					DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.FecharSessaoAplicativoSistemaWeb(sessaoAplicativo);
					DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.FazerLogoffUsuario(sessaoAplicativo);
					FenixWrapperManager.StopFenixWrapperProcess(new FenixWrapperId(sessaoAplicativo, null, false));
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		public void ExcluirSessaoAplicativoRestAtivasExpiradas()
		{
			DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.FecharSessoesAplicativoExpiradasRest();
		}

		public bool RemoverSessaoAplicativo(string token)
		{
			var retorno = false;

			try
			{
				// Returns true only when the token exists with a positive session. That session is
				// logged off and its wrapper process stopped, while other exceptions are rethrown.
				var tokenUsuario = DomainBaseRepository<Entidades.Seguranca.TokenUsuario, ITokenUsuarioRepository>.Repository.ObterPorHash(token);
				if (tokenUsuario != null && tokenUsuario.SessaoAplicativo > 0)
				{
					DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.FazerLogoffUsuario(tokenUsuario.SessaoAplicativo);
					FenixWrapperManager.StopFenixWrapperProcess(new FenixWrapperId(tokenUsuario.SessaoAplicativo, null, false));
					retorno = true;
				}
			}
			catch (Exception e)
			{
				var msgErro = e.Message;
				throw;
			}

			return retorno;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void DefinirCoresGrid(int codigoUsuario, string corFundo, string corTexto)
		{
			DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario)
				.DefinirCoresGrid(corFundo, corTexto)
				.SalvarOuAtualizar();
		}


		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void BarraLateralFixada(int codigoUsuario, bool fixada)
		{
			// The flag is written to the stored user only when that user exists. The current
			// logged-in credential is updated and refreshed in every case.
			var user = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario);
			if (user != null)
			{
				user.DefinirBarraLateralFixada(fixada);
			}

			UsuarioLogado.Current.UserCredential.BarraLateralFixada = fixada;
			UsuarioLogado.Current.Refresh();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void MenuTotalFixado(int codigoUsuario, bool fixado)
		{
			var user = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario);
			if (user != null)
			{
				user.DefinirMenuTotalFixado(fixado);
			}

			UsuarioLogado.Current.UserCredential.MenuTotalFixado = fixado;
			UsuarioLogado.Current.Refresh();
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void TamanhoFonteGrid(int oidUsuario, byte tamanho, int idGrid)
		{
			// idGrid must be positive. The user code must be above 7 or exactly 1, so 5 throws
			// while 1 and 8 pass.
			if (!(idGrid > 0))
				throw new ServiceLayerException("Não foi informado o id do Grid");

			if (!(oidUsuario > 7) && oidUsuario != 1)
				throw new ServiceLayerException("Não foi informado o id do usuario");

			// Sizes 0 to 2 are ignored without error. A larger size updates the user's grid row,
			// or creates one that links the grid and the user.
			if (tamanho > 2)
			{
				var usucol = DomainBaseRepository<Entidades.Seguranca.UsuarioGrid, IUsuarioGridRepository>.Repository.Obter(idGrid, oidUsuario);

				if (usucol == null)
				{
					usucol = new Entidades.Seguranca.UsuarioGrid();
					usucol.Grid = DomainBaseRepository<Entidades.Seguranca.Grid, IGridRepository>.Repository.Get(idGrid);
					usucol.Usuario = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(oidUsuario);
				}

				if (usucol != null)
				{
					usucol.TamanhoFonte = tamanho;
					usucol.SaveOrUpdate();
					// Flush pushes the write to the database at once, within the surrounding
					// transaction.
					usucol.Flush();
				}
			}
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public byte ObterTamanhoFonteGrid(int oidUsuario, string nomeGrid, string modulo)
		{
			if (nomeGrid == string.Empty)
				throw new ServiceLayerException("Nome do grid não foi informado");

			// The default is 13 when the grid or the user's row is missing. Only an exactly empty
			// module becomes "orcamento", while null is passed through as it is.
			byte tamanho = 13;

			if (modulo == string.Empty)
				modulo = "orcamento";

			var grid = DomainBaseRepository<Entidades.Seguranca.Grid, IGridRepository>.Repository.Obter(modulo, nomeGrid);

			if (grid != null && grid.UsuarioGrids != null && grid.UsuarioGrids.Count > 0)
			{
				// The first UsuarioGrid of the grid that belongs to this user supplies the font
				// size.
				var usucol = grid
					.UsuarioGrids
					.Where(x => x.Usuario.Codigo == oidUsuario)
					.FirstOrDefault();

				if (usucol != null)
					tamanho = usucol.TamanhoFonte;
			}

			return tamanho;
		}

		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public void MenuInicialFavorito(int codigoUsuario, string menu)
		{
			// Follows the same pattern as BarraLateralFixada, but the menu is stored in the
			// credential's "MenuInicialFavorito" data entry.
			var user = DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(codigoUsuario);
			if (user != null)
			{
				user.DefinirMenuInicialFavorito(menu);
			}
			UsuarioLogado.Current.UserCredential.AddData("MenuInicialFavorito", menu);
			UsuarioLogado.Current.Refresh();
		}


		[global::Spring.Transaction.Interceptor.Transaction(IsolationLevel.ReadUncommitted)]
		public DadosFilialUsuarioContract ObterDadosFilialPorTokenUsuario(string token)
		{
			return DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.ObterDadosFilialPorTokenUsuario(token);
		}

		/// <summary>
		/// Performs, for a single session, the same three steps that
		/// ExcluirSessaoAplicativoAtivasExpiradas applies to each expired session, with no
		/// exception handling.
		/// </summary>
		public void ExpirarSessaoAplicativo(int sessaoAplicativo)
		{
			DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Repository.FecharSessaoAplicativoSistemaWeb(sessaoAplicativo);
			DomainBase<Entidades.Seguranca.Usuario, IUsuarioRepository, IUsuarioRules>.Rules.FazerLogoffUsuario(sessaoAplicativo);
			FenixWrapperManager.StopFenixWrapperProcess(new FenixWrapperId(sessaoAplicativo, null, false));
		}
	}
}
