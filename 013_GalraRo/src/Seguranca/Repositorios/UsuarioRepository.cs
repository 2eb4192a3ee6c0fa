/*
 * Reads and maintains user and application-session data through two channels: dynamic calls on
 * component classes opened with InvokeContext over the current session, and raw SQL or QueryOver
 * through the NHibernate Session inherited from RepositoryBase. The loading methods build Usuario
 * objects either from the component's fields or from the database, and Obter(int) adds company and
 * branch data fetched from other repositories. The session methods work on the same session
 * tables: RenovaSessaoAplicativo upserts an expiry row, ObterSessaoAplicativoExpiradas lists
 * sessions whose expiry has passed, the Fechar methods stamp TERMINO, and the Valida methods check
 * that TERMINO is still null.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.Usuario;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using SessaoAplicativo = GalraRo.Domain.Orcamento.Entities.Seguranca.SessaoAplicativo;
using ISessaoAplicativoRepository = GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca.ISessaoAplicativoRepository;

#endregion

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Classe responsavel pela comunicacao com o banco de dados dos dados do usuario.
    /// </summary>
    public class UsuarioRepository : RepositoryBase<Usuario>, IUsuarioRepository
    {
        #region Constantes

        /// <summary>
        /// Class names passed to InvokeContext: UsuarioClasse exposes the single-user fields read
        /// by Obter() and ObterPelaDll, and ConsultarUsuarioClasse exposes the filter fields and
        /// the Consultar method used by the listing methods.
        /// </summary>
        private const string UsuarioClasse = "Usuario";
        private const string ConsultarUsuarioClasse = "ctrClassConsultaUsuario";

        #endregion

        #region Implementacao de IUsuarioRepository

        /// <summary>
        /// Busca todos os usuários que ainda não foram excluídos, no sistema
        /// </summary>
        /// <returns>Retorna uma lista com todos os usuários no sistema</returns>
        public PageMessage<Usuario> Listar(string nome, int pagina, int tamanhoPagina)
        {
            // The context is disposed when the using block ends, so the paged result is built
            // inside it and returned as is.
            using (var context = new InvokeContext(FenixSession.GetCurrent(), ConsultarUsuarioClasse))
            {
                var result = context.List<Usuario>((dynamic o, FenixContext c) =>
                {
                    // A null or empty name leaves cFiltroUsuario unset, so Consultar runs with no
                    // name filter and the page covers all users.
                    if (!string.IsNullOrEmpty(nome))
                        o.cFiltroUsuario = nome;

                    // The page size and page number are passed to context.List after the lambda,
                    // in that order.
                    return o.Consultar();
                }, tamanhoPagina, pagina, true);

                return result;
            }
        }

        /// <summary>
        /// Lista os usuários de um grupo
        /// </summary>
        /// <param name="usuario">Usuário</param>
        /// <returns>Lista de usuários</returns>
        public IList<Usuario> ListarGrupos(Usuario usuario)
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(), ConsultarUsuarioClasse))
            {
                // Filters by group using usuario.Codigo, so usuario must not be null; the paging
                // arguments are zero here.
                var result = context.List<Usuario>((dynamic o, FenixContext c) =>
                {
                    o.nFiltroOIDGrupo = usuario.Codigo;

                    return o.Consultar();
                }, 0, 0, false);

                // Null-conditional access returns null, not an empty list, when context.List
                // yields null or a result without Entities; ToList copies the entities into a new
                // list.
                return result?.Entities?.ToList();
            }
        }

        /// <summary>
        /// Lista os usuários de um grupo
        /// </summary>
        /// <returns>Lista de usuários</returns>
        public IList<Usuario> ListarGruposPrincipais()
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(), ConsultarUsuarioClasse))
            {
                var result = context.List<Usuario>((dynamic o, FenixContext c) =>
                {
                    // The user filter is fixed at 1 and does not come from a parameter.
                    o.nFiltroOIDUsuario = 1;

                    return o.Consultar();
                }, 0, 0, false);

                return result?.Entities?.ToList();
            }
        }

        /// <summary>
        /// Busca o usuário que está logado no sistema do ERP Universo.
        /// Se não encontrar um usuário logado retorna ERP
        /// </summary>
        /// <returns>Retorna o usuário logado no sistema do ERP Universo</returns>
        public Usuario Obter()
        {
            using (var context = new InvokeContext(FenixSession.GetCurrent(), UsuarioClasse))
            {
                // ObterUsuario opens a second context over this instance's DynamicInstance, so the
                // reads happen while this outer context is still open.
                return ObterUsuario(context.DynamicInstance);
            }
        }

        /// <summary>
        /// Busca um usuário referente ao id informado
        /// </summary>
        /// <param name="codigo">Id do usuário a ser buscado</param>
        /// <returns>Retorna o usuário cadastrado com o id informado</returns>
        public Usuario Obter(int codigo)
        {
            // A user that Get does not find is returned as null without any of the lookups below.
            var usuario = Get(codigo);

            if (usuario != null)
            {
                usuario.Empresa = DomainBaseNoRules<GalraRo.Entidades.Empresa.Empresa, IEmpresaRepository>.Repository.ObterEmpresaUsuario(codigo);
                // Reads the user's default branch id from the Utilizacao repository. The branch is
                // assigned to Filial first only so its OidEmpresa can scope the authorized-branch
                // query, so ObterFilial must return a branch here.
                var oidFilialDefault = DomainBaseRepository<Utilizacao, IUtilizacaoRepository>.Repository.ObterFilialDefaultUsuario(codigo);
                usuario.Filial = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ObterFilial(oidFilialDefault);
                var filiaisAutorizadas = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ListarFiliaisAutorizadas(codigo, usuario.Filial.OidEmpresa);

                // Joins the authorized branch Oids with commas, for example branches 10, 12 and 15
                // give "10,12,15"; an empty list gives an empty string.
                usuario.FiliaisAutorizadas = string.Join(",", filiaisAutorizadas.Select(e => e.Oid));
                // Replaces the default branch with the matching entry from the authorized list, so
                // Filial becomes null when the default branch is not among the authorized ones.
                usuario.Filial = filiaisAutorizadas.Where(f => f.Oid == oidFilialDefault).FirstOrDefault();
            }

            return usuario;
        }

        /// <summary>
        /// Busca o usuário que está logado no sistema do ERP Universo.
        /// Se não encontrar um usuário logado retorna ERP
        /// </summary>
        /// <returns>Retorna o usuário logado no sistema do ERP Universo</returns>
        public Usuario ObterUsuarioLogado()
        {
            // The user id comes from the "OidUsuario" item of the current credential, and
            // Obter(int) then loads and enriches that user.
            var codigo = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            return Obter(codigo);
        }

        /// <summary>
        /// Busca o funcionario associado ao usuario do sistema.
        /// </summary>
        /// <returns>Retorna o funcionario associado ao usuario</returns>
        public int ObterFuncionarioAssociado(int oidUsuario)
        {
            // Returns 7 unless a single valid row is found; for example oidUsuario 0 or 7 skips
            // the query and returns 7 directly.
            int oidFuncionario = 7;
            if (oidUsuario > 0 && oidUsuario != 7)
            {
                var query = Session.CreateSQLQuery( "Select ritem from COMUNICACAO (NOLOCK) " +
                                                    "where oid > 7 and rtipo = 1121 and ritem > 7 " +
                                                    "and rendereco > 0 and rendereco <> 7 " +
                                                    "and rendereco = :oidUsuario");
                query.SetInt64("oidUsuario", oidUsuario);
                IList FuncionarioSolicitante = query.List();
                // Two or more matching rows throw DomainLayerException instead of picking one.
                if (FuncionarioSolicitante.Count > 1)
                    throw new DomainLayerException("Existe mais de um funcionário associado ao usuário.");
                else if (FuncionarioSolicitante.Count > 0) 
                {
                    int oidFunc = (int)FuncionarioSolicitante[0]; 
                    // A single row whose value is zero, negative or 7 also leaves the result at 7.
                    if  (oidFunc > 0 && oidFunc != 7)
                        oidFuncionario = oidFunc;
                }                        
            }
            return oidFuncionario;
        }

        /// <summary>
        /// Busca o usuário que acessou uma sessão do aplicativo
        /// </summary>
        /// <returns>Retorna o usuário logado na sessão do aplicativo</returns>
        public Usuario ObterPelaSessaoAplicativo(int oidSessaoAplicativo)
        {
            // Returns null when the session is not found, its Oid is 7 or less, or its OidUsuario
            // is zero, negative or 7.
            SessaoAplicativo sessaoAplicativo = DomainBaseRepository<SessaoAplicativo, ISessaoAplicativoRepository>.Repository.Get(oidSessaoAplicativo);
            if (sessaoAplicativo != null && sessaoAplicativo.Oid > 7 && sessaoAplicativo.OidUsuario > 0 && sessaoAplicativo.OidUsuario != 7)
            {
                // Loads the user through plain Get, so unlike Obter(int) the company and branch
                // fields are not filled in.
                Usuario Usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(sessaoAplicativo.OidUsuario);
                return Usuario;
            }

            return null;
        }

        public bool ValidaSessaoAplicativoAtiva(int sessaoAplicativo)
        {
            // Counts open rows for the session id in SESSAOAPLICATIVO_R. With no row it throws
            // SessionExpiredException, so this method returns true or throws.
            var query = Session.CreateSQLQuery("SELECT OID FROM dbo.SESSAOAPLICATIVO_R (NOLOCK) " +
                                               "WHERE TERMINO IS NULL " +
                                               "AND OID = :oidSessaoAplicativo");
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
            var list = query.List();
            if (list.Count <= 0)
                throw new SessionExpiredException();

            return list.Count > 0;
        }

        public bool ValidaSessaoAplicativo(int sessaoAplicativo)
        {
            // Runs the same open-session query as ValidaSessaoAplicativoAtiva but reports a
            // missing session as false instead of throwing.
            var query = Session.CreateSQLQuery("SELECT OID FROM dbo.SESSAOAPLICATIVO_R (NOLOCK) " +
                                               "WHERE TERMINO IS NULL " +
                                               "AND OID = :oidSessaoAplicativo");
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
            var list = query.List();
            return list.Count > 0;
        }

        /// <summary>
        /// Busca um usuario correspondente ao nome informado
        /// </summary>
        /// <param name="nomeUsuario">Nome do usuario</param>
        /// <returns>Retorna o usuario</returns>
        [global::Spring.Transaction.Interceptor.Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public Usuario Obter(string nomeUsuario)
        {
            // Only the empty string is rejected here. The name is uppercased and TrimEnd with an
            // empty array strips trailing white space, so "joao  " is looked up as "JOAO".
            if (nomeUsuario == string.Empty)
                throw new DomainLayerException("Nome do usuário não foi informado");

            var usuario = Session.QueryOver<Usuario>()
                                .Where(x => x.Nome == nomeUsuario.ToUpper().TrimEnd(new char[] { }))
                                .ReadOnly().Cacheable().SingleOrDefault();

            // A missing user throws instead of returning null, unlike Obter(int).
            if (usuario == null)
                throw new DomainLayerException($"Usuario [{nomeUsuario}] não encontrado");

            return usuario;
        }

        /// <summary>
        /// Atualiza a utilização do sistema
        /// </summary>
        public bool RenovaSessaoAplicativo(int sessaoAplicativo)
        {
            try
            {
                ISQLQuery query;
                // Renewal first moves an existing expiry to one minute from now. If no row was
                // updated, it inserts one expiring in three minutes, so the first renewal grants
                // three minutes and later ones one.
                query = Session.CreateSQLQuery("UPDATE dbo.SESSAOAPLICATIVOATIVAS SET DataExpiracao = dateadd(minute,+1,GETDATE()) WHERE CodigoSessaoAplicativo = :oidSessaoAplicativo ");
                query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);

                bool atualizou = query.ExecuteUpdate() != 0;

                if (!atualizou)
                {
                    query = Session.CreateSQLQuery("INSERT INTO dbo.SESSAOAPLICATIVOATIVAS (CodigoSessaoAplicativo,DataExpiracao) VALUES (:oidSessaoAplicativo,dateadd(minute,+3,GETDATE())) ");
                    query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
                    query.ExecuteUpdate();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged with the full stack trace and reported only as false, so
                // callers must check the return value.
                var log = new LogMU("UsuarioRepository.RenovaSessaoAplicativo");
                log.Error(ObterStackTraceCompleta.Obter(ex));
                return false;
            }
        }

        /// <summary>
        /// Retorna uma lista de sessões aplicativos que foram expiradas
        /// </summary>
        /// <returns>lista de sessões aplicativo</returns>
        public IList<int> ObterSessaoAplicativoExpiradas()
        {
            // Selects sessions with an Oid above 7 that are still open, started before now, and
            // whose entry in SessaoAplicativoAtivas has an expiry date in the past, returning
            // their session codes.
            var query = Session.CreateSQLQuery(@"SELECT sa.CodigoSessaoAplicativo 
            FROM SessaoAplicativo s (NOLOCK)
                JOIN SessaoAplicativoAtivas sa (NOLOCK) ON s.oid = sa.CodigoSessaoAplicativo
            WHERE s.oid > 7
                AND s.termino is null 
                AND inicio < getdate()
                AND sa.dataExpiracao < getdate()");

            var list = query.List<int>();
            return list;
        }

        public bool FecharSessaoAplicativoSistemaWeb(int sessaoAplicativoWeb)
        {
            // Closes one session by stamping TERMINO with the current time, only when its Oid is
            // above 7. It returns true whether or not a row was updated.
            var query = Session.CreateSQLQuery("UPDATE SESSAOAPLICATIVO SET TERMINO = GETDATE() WHERE OID > 7 AND SESSAOAPLICATIVO.OID = :oidSessaoAplicativo");
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativoWeb);
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativoWeb);
            query.ExecuteUpdate();
            return true;
        }

        private Usuario ObterUsuario(dynamic dynamicInstance)
        {
            Usuario usuario;

            using (var context = new InvokeContext(FenixSession.GetCurrent(), dynamicInstance))
            {
                // FiliaisAutorizadas is read directly as the component's string, while the branch
                // id, Oid and name come from method calls on the instance rather than fields.
                usuario = new Usuario
                {
                    Codigo = context.Read(i => i.OIDUsuario),
                    Nome = context.Read(i => i.cNome),
                    FiliaisAutorizadas = context.Read(i => i.cOidFiliaisAutorizadas),
                    Empresa = new GalraRo.Entidades.Empresa.Empresa
                    {                        
                        Codigo = context.Read(i => i.cCodigoEmpresa),
                        Oid = context.Read(i => i.OIDEmpresa),
                        Nome = context.Read(i => i.cNomeEmpresa)
                    },                   
                    Filial = new FilialOrcamento                    
                    {                        
                        Codigo = context.Read(i => i.ObterIDFilialUsuario()),
                        Oid = context.Read(i => i.ObterOIDFilialUsuario()),
                        Nome = context.Read(i => i.ObterNomeFilialUsuario())
                    }
                };
            }

            return usuario;
        }

        /// <summary>
        /// Retorna um usuário da DLL por ID do usuário
        /// </summary>
        public Usuario ObterPelaDll(int codigo)
        {
            var context = new InvokeContext(FenixSession.GetCurrent(false), UsuarioClasse);

            // Definir must run before the reads so that every field below reflects the requested
            // user.
            context.Call(i => i.Definir(codigo), true);

            // Unlike ObterUsuario, this fills OidGrupoPrincipal, leaves FiliaisAutorizadas unset,
            // and passes the dynamic instance to the Usuario constructor.
            var usuario = new Usuario(context.DynamicInstance)
            {
                Codigo = context.Read(i => i.OIDUsuario),
                Nome = context.Read(i => i.cNome),
                OidGrupoPrincipal = context.Read(i => i.ObterGrupoPrincipal()),
                Empresa = new GalraRo.Entidades.Empresa.Empresa
                {
                    Codigo = context.Read(i => i.cCodigoEmpresa),
                    Oid = context.Read(i => i.OIDEmpresa),
                    Nome = context.Read(i => i.cNomeEmpresa)
                },
                Filial = new FilialOrcamento
                {
                    Codigo = context.Read(i => i.ObterIDFilialUsuario()),
                    Oid = context.Read(i => i.ObterOIDFilialUsuario()),
                    Nome = context.Read(i => i.ObterNomeFilialUsuario())
                }
            };

            return usuario;
        }

        public void FecharSessoesAplicativoExpiradasRest()
        {
            // Closes REST sessions that are still open and matched by the fixed session-of-use and
            // application ids. In SQL Server GETDATE() - 2 subtracts two days, so only sessions
            // that started at least two days ago are closed.
            var result = Session.CreateSQLQuery(@"UPDATE SESSAOAPLICATIVO SET TERMINO = GETDATE() 
            WHERE OID > 7
	            AND RSESSAODEUSO = 7 
	            AND RAPLICATIVO = 15892 
	            AND EXECUTAVEL LIKE 'REST:%' 
	            AND TERMINO IS NULL 
	            AND INICIO <= GETDATE() - 2");
            result.ExecuteUpdate();
        }
        public DadosFilialUsuarioContract ObterDadosFilialPorTokenUsuario(string token)
        {
            // Follows the token hash to the token's user, then through Utilizacao rows with the
            // fixed unit id to the branch and its company. The column aliases CNPJ and RazaoSocial
            // are mapped by AliasToBean onto contract properties of the same names.
            var result = Session.CreateSQLQuery(@"Select f.IDENTIFICADOR as CNPJ, e.Nome as RazaoSocial
            From Empresacad e (NOLOCK)
                inner join Filial_r f (NOLOCK) on e.OID = f.REscopo
                inner join Utilizacao u (NOLOCK) on f.OID = u.RUtilizado 
                inner join web.TokenUsuario t (NOLOCK) on t.CodigoUsuario = u.RITEM 
            Where u.RUnidade = 10449
                and t.hash = :token")
                    .SetString("token", token)
                    .SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean(typeof(DadosFilialUsuarioContract)))
                    .List<DadosFilialUsuarioContract>();

            // Returns null when no row matches; when several match, only the first is returned.
            return result.Count == 0 ? null : result[0];
        }

        #endregion
    }
}
