/*
 * Builds Usuario entities and manages application-session rows in two ways. One way goes through
 * an InvokeContext2 opened for the current user: it creates a remote instance by class name, sets
 * filters or calls methods on it, and reads the results back. The other way uses the NHibernate
 * Session, through entity loads, QueryOver and raw SQL. The session methods share a lifecycle:
 * RenovaSessaoAplicativo writes expiry rows in SESSAOAPLICATIVOATIVAS,
 * ObterSessaoAplicativoExpiradas finds the open sessions whose expiry has passed, and closing a
 * session sets TERMINO. The two validation methods treat a session as open while its TERMINO is
 * null.
 */
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Usuario;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Seguranca;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Security;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Data.Common;
using Spring.Transaction.Interceptor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Repositório de usuario que utiliza o Fenix
    /// </summary>
    public class UsuarioRepositoryFenixWrapper : RepositoryBase<Usuario>, IUsuarioRepository
    {
        /// <summary>
        /// Class name for the remote instance that ObterPelaDll and Obter() read user data from; it
        /// is also passed to the Usuario constructor in ObterPelaDll.
        /// </summary>
        private const string UsuarioClasse = "Usuario";
        /// <summary>
        /// Class name for the remote query instance used by the three listing methods; each of them
        /// sets a different filter property on it before calling Consultar.
        /// </summary>
        private const string ConsultarUsuarioClasse = "ctrClassConsultaUsuario";

        public Usuario ObterPelaDll(int codigo)
        {
            Usuario usuario;

            // Every remote call below runs inside this context, and the using block disposes it
            // once the Usuario is built.
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                ctx.CreateStatefulInstance(UsuarioClasse)._();
                ((ResultadoOperacao<object>)ctx.CallInstanceMethod(UsuarioClasse, "Definir", new object[] { codigo }))
                    ._();

                // The reads below come after Definir, so they see the instance state after the
                // code was passed to it. Empresa and Filial are filled from the same instance, not
                // from separate repositories.
                usuario = new Usuario(UsuarioClasse)
                {
                    Codigo = ctx.GetProperty<int>(UsuarioClasse, "OIDUsuario")
                        ._(),
                    Nome = ctx.GetProperty<string>(UsuarioClasse, "cNome")
                        ._(),
                    OidGrupoPrincipal = ctx.CallInstanceMethod<int?>(UsuarioClasse, "ObterGrupoPrincipal", null)
                        ._(),
                    Empresa = new GalraRo.Entidades.Empresa.Empresa
                    {
                        Codigo = ctx.GetProperty<string>(UsuarioClasse, "cCodigoEmpresa")
                        ._(),
                        Oid = ctx.GetProperty<int>(UsuarioClasse, "OIDEmpresa")
                        ._(),
                        Nome = ctx.GetProperty<string>(UsuarioClasse, "cNomeEmpresa")
                        ._()
                    },
                    Filial = new FilialOrcamento
                    {
                         Codigo = ctx.CallInstanceMethod<string>(UsuarioClasse, "ObterIDFilialUsuario", null)
                        ._(),
                         Oid = ctx.CallInstanceMethod<int>(UsuarioClasse, "ObterOIDFilialUsuario", null)
                        ._(),
                         Nome = ctx.CallInstanceMethod<string>(UsuarioClasse, "ObterNomeFilialUsuario", null)
                        ._()
                    }
                };
            }

            return usuario;
        }

        /// <summary>
        /// Método que retorna lista paginada consulta dos usuarios
        /// </summary>
        public PageMessage<Usuario> Listar(string nome, int pagina, int tamanhoPagina)
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid sessionId = ctx.CreateSessionInstance(ConsultarUsuarioClasse)._();

                // A null or empty nome leaves cFiltroUsuario unset, so Consultar runs without a
                // name filter.
                if (!string.IsNullOrEmpty(nome)) ctx.SetProperty(sessionId, "cFiltroUsuario", nome);

                // tamanhoPagina and pagina are passed through unchanged, and the page structure
                // returned by Consultar is returned as is.
                var pageMessage = ctx.CallInstanceMethodGetPageMessage<Usuario>(sessionId, "Consultar", null, null, tamanhoPagina, pagina, true, true, false, true, true)
                    ._();

                return pageMessage;
            }
        }

        public IList<Usuario> ListarGrupos(Usuario usuario)
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid sessionId = ctx.CreateSessionInstance(ConsultarUsuarioClasse)._();

                // The user's Codigo is used as the group filter value.
                ctx.SetProperty(sessionId, "nFiltroOIDGrupo", usuario.Codigo);

                var pageMessage = ctx.CallInstanceMethodGetPageMessage<Usuario>(sessionId, "Consultar")
                    ._();

                // Returns null instead of an empty list when either the page or its Entities is
                // null.
                return pageMessage?.Entities?.ToList();
            }
        }

        public IList<Usuario> ListarGruposPrincipais()
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                Guid sessionId = ctx.CreateSessionInstance(ConsultarUsuarioClasse)._();

                // Filters on the fixed value 1 instead of on a parameter.
                ctx.SetProperty(sessionId, "nFiltroOIDUsuario", 1);

                var pageMessage = ctx.CallInstanceMethodGetPageMessage<Usuario>(sessionId, "Consultar")
                    ._();

                return pageMessage?.Entities?.ToList();
            }
        }
        
        public Usuario Obter()
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                // The session Guid is passed on as the dynamic instance argument; ObterUsuario
                // opens its own context while this one is still open.
                Guid sessionId = ctx.CreateSessionInstance(UsuarioClasse)._();

                return ObterUsuario(sessionId);
            }
        }

        public Usuario Obter(int codigo)
        {
            // Loads the entity through the NHibernate session; when nothing is found, null is
            // returned without any of the enrichment below.
            Usuario usuario = Get(codigo);
            if (usuario != null)
            {
                usuario.Empresa = DomainBaseNoRules<GalraRo.Entidades.Empresa.Empresa, IEmpresaRepository>.Repository.ObterEmpresaUsuario(codigo);
                int oidFilialDefault = DomainBaseRepository<Utilizacao, IUtilizacaoRepository>.Repository.ObterFilialDefaultUsuario(codigo);
                usuario.Filial = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ObterFilial(oidFilialDefault);

                // Authorized branches are listed for the company of the default branch just
                // loaded, so the default branch must be set before this line.
                var filiaisAutorizadas = DomainBaseNoRules<FilialOrcamento, IFilialOrcamentoRepository>.Repository.ListarFiliaisAutorizadas(codigo, usuario.Filial.OidEmpresa);
                // Joins the authorized Oids into one string, for example branches 10 and 12 give
                // "10,12".
                usuario.FiliaisAutorizadas = string.Join(",", filiaisAutorizadas.Select(e => e.Oid));
                // Replaces Filial with the matching authorized entry. If the default branch is not
                // in the authorized list, Filial ends up null.
                usuario.Filial = filiaisAutorizadas.Where(f => f.Oid == oidFilialDefault).FirstOrDefault();
            }

            return usuario;
        }

        //Obtém o usuário logado a partir da credencial do contexto
        public Usuario ObterUsuarioLogado()
        {
            // The user code comes from the "OidUsuario" entry of the current credential, and the
            // full enrichment of Obter(int) follows.
            int codigo = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            return Obter(codigo);
        }

        public int ObterFuncionarioAssociado(int oidUsuario)
        {
            // 7 is the result whenever no single valid employee is found: when oidUsuario is zero,
            // negative or 7, when there is no row, or when the row holds zero, a negative value or
            // 7.
            int OidFuncionario = 7;

            if (oidUsuario > 0 && oidUsuario != 7)
            {
                var queryString = "Select ritem from COMUNICACAO (NOLOCK) where oid > 7 and rtipo = 1121 and ritem > 7 and rendereco > 0 and rendereco <> 7 and rendereco = :oidUsuario";
                var query = Session.CreateSQLQuery(queryString);
                query.SetInt64("oidUsuario", oidUsuario);

                var list = query.List();

                // More than one matching row is an error instead of picking one. Example:
                // oidUsuario 42 with a single row ritem 300 returns 300, while two rows throw.
                if (list.Count > 1)
                {
                    throw new DomainLayerException("Existe mais de um funcionário associado ao usuário.");
                }

                // The cast assumes the ritem column comes back as an int.
                if (list.Count > 0 && (int)list[0] > 0 && (int)list[0] != 7)
                {
                    OidFuncionario = (int)list[0];
                }
            }

            return OidFuncionario;
        }

        //Obtém o usuário logado a partir do código da sessão do aplicativo
        public Usuario ObterPelaSessaoAplicativo(int oidSessaoAplicativo)
        {
            GalraRo.Domain.Orcamento.Entities.Seguranca.SessaoAplicativo sessaoAplicativo = DomainBaseRepository<GalraRo.Domain.Orcamento.Entities.Seguranca.SessaoAplicativo, GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca.ISessaoAplicativoRepository>.Repository.Get(oidSessaoAplicativo);

            // The user is loaded only for a session with Oid above 7 and a user Oid that is
            // positive and not 7; any other case, including a missing session, returns null.
            if (sessaoAplicativo != null && sessaoAplicativo.Oid > 7 && sessaoAplicativo.OidUsuario > 0 && sessaoAplicativo.OidUsuario != 7)
            {
                var usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(sessaoAplicativo.OidUsuario);
                return usuario;
            }

            return null;
        }

        public bool ValidaSessaoAplicativoAtiva(int sessaoAplicativo)
        {
            var queryString = "SELECT OID FROM dbo.SESSAOAPLICATIVO_R (NOLOCK) WHERE TERMINO IS NULL AND OID = :oidSessaoAplicativo";
            var query = Session.CreateSQLQuery(queryString);
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
            var list = query.List();

            // This variant throws SessionExpiredException when the session is closed or missing,
            // so it only ever returns true.
            if (list.Count <= 0)
            {
                throw new SessionExpiredException();
            }

            return list.Count > 0;
        }

        public bool ValidaSessaoAplicativo(int sessaoAplicativo)
        {
            var queryString = "SELECT OID FROM dbo.SESSAOAPLICATIVO_R (NOLOCK) WHERE TERMINO IS NULL AND OID = :oidSessaoAplicativo";
            var query = Session.CreateSQLQuery(queryString);
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
            var list = query.List();

            // Same query as ValidaSessaoAplicativoAtiva, but a closed or missing session gives
            // false instead of an exception.
            return list.Count > 0;
        }

        /// <summary>
        /// Runs read-only at read-uncommitted isolation, which matches the NOLOCK reads used
        /// elsewhere in this class.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public Usuario Obter(string nomeUsuario)
        {
            // Only the empty string is rejected here; null passes this check.
            if (nomeUsuario == string.Empty)
            {
                throw new DomainLayerException("Nome do usuário não foi informado");
            }

            // The name is uppercased and trailing whitespace removed (an empty char array makes
            // TrimEnd trim whitespace) before the comparison. The result is cacheable and
            // read-only.
            var user = Session.QueryOver<Usuario>().Where(x => x.Nome == nomeUsuario.ToUpper().TrimEnd(new char[] {})).ReadOnly().Cacheable().SingleOrDefault();

            if (user == null)
            {
                throw new DomainLayerException($"Usuario [{nomeUsuario}] não encontrado");
            }

            return user;
        }

        public bool RenovaSessaoAplicativo(int sessaoAplicativo)
        {
            // When the wrapper flag is set, nothing is written and the renewal always reports
            // success.
            if (FenixConfig.UsarFenixWrapper)
            {
                return true;
            }
            else
            {
                try
                {
                    var queryString = "UPDATE dbo.SESSAOAPLICATIVOATIVAS SET DataExpiracao = dateadd(minute,+1,GETDATE()) WHERE CodigoSessaoAplicativo = :oidSessaoAplicativo ";
                    var query = Session.CreateSQLQuery(queryString);
                    query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
                    // An update that touches no row means the session has no expiry row yet, so
                    // one is inserted instead. A renewal extends expiry to one minute from now,
                    // while a new row gets three minutes.
                    if (query.ExecuteUpdate() == 0)
                    {
                        queryString = "INSERT INTO dbo.SESSAOAPLICATIVOATIVAS (CodigoSessaoAplicativo,DataExpiracao) VALUES (:oidSessaoAplicativo,dateadd(minute,+3,GETDATE())) ";
                        query = Session.CreateSQLQuery(queryString);
                        query.SetInt64("oidSessaoAplicativo", sessaoAplicativo);
                        query.ExecuteUpdate();
                    }

                    return true;
                }
                catch (Exception ex)
                {                    
                    // Any database error is swallowed and reported as false.
                    return false;
                }
            }
            
        }

        public IList<int> ObterSessaoAplicativoExpiradas()
        {
            // Selects sessions that are still open (TERMINO null), with Oid above 7, already
            // started, and whose expiry row lies in the past.
            var queryString = @"SELECT sa.CodigoSessaoAplicativo 
            FROM SessaoAplicativo s (NOLOCK)
                JOIN SessaoAplicativoAtivas sa (NOLOCK) ON s.oid = sa.CodigoSessaoAplicativo
            WHERE s.oid > 7
                AND s.termino is null 
                AND inicio < getdate()
                AND sa.dataExpiracao < getdate()";

            var query = base.Session.CreateSQLQuery(queryString);

            var list = query.List<int>();

            return list;
        }

        public bool FecharSessaoAplicativoSistemaWeb(int sessaoAplicativoWeb)
        {
            // Sessions with Oid 7 or below are never closed by this update. The method returns
            // true whether or not a row changed.
            var queryString = "UPDATE SESSAOAPLICATIVO SET TERMINO = GETDATE() WHERE OID > 7 AND SESSAOAPLICATIVO.OID = :oidSessaoAplicativo";
            var query = base.Session.CreateSQLQuery(queryString);
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativoWeb);
            query.SetInt64("oidSessaoAplicativo", sessaoAplicativoWeb);
            query.ExecuteUpdate();

            return true;
        }

        private Usuario ObterUsuario(dynamic dynamicInstance)
        {
            using (InvokeContext2 ctx = InvokeContext2.GetForCurrentUser())
            {
                // Unlike Obter(int), FiliaisAutorizadas is read directly as a string property of
                // the remote instance instead of being built from a branch list.
                Usuario usuario = new Usuario()
                {
                    Codigo = ctx.GetProperty<int>(dynamicInstance, "OIDUsuario")._(),
                    Nome = ctx.GetProperty<string>(dynamicInstance, "cNome")._(),
                    FiliaisAutorizadas = ctx.GetProperty<string>(dynamicInstance, "cOidFiliaisAutorizadas")._(),
                    Empresa = new GalraRo.Entidades.Empresa.Empresa
                    {
                        Codigo = ctx.GetProperty<string>(dynamicInstance, "cCodigoEmpresa")
                        ._(),
                        Oid = ctx.GetProperty<int>(dynamicInstance, "OIDEmpresa")
                        ._(),
                        Nome = ctx.GetProperty<string>(dynamicInstance, "cNomeEmpresa")
                        ._()
                    },
                    Filial = new FilialOrcamento
                    {
                        Codigo = ctx.CallInstanceMethod<string>(dynamicInstance, "ObterIDFilialUsuario")
                       ._(),
                        Oid = ctx.CallInstanceMethod<int>(dynamicInstance, "ObterOIDFilialUsuario")
                       ._(),
                        Nome = ctx.CallInstanceMethod<string>(dynamicInstance, "ObterNomeFilialUsuario")
                       ._()
                    }
                };


                return usuario;
            }
        }

        /// <summary>
        /// Fecha as sessões de aplicativos desnecessárias.
        /// </summary>
        public void FecharSessoesAplicativoExpiradasRest()
        {
            // In SQL Server, GETDATE() - 2 subtracts days, so only open sessions whose EXECUTAVEL
            // starts with 'REST:' and that started at least two days ago are closed, along with
            // the other fixed column filters.
            string queryString = @"UPDATE SESSAOAPLICATIVO SET TERMINO = GETDATE() 
            WHERE oid > 7
	            AND RSESSAODEUSO = 7 
	            AND RAPLICATIVO = 15892 
	            AND EXECUTAVEL LIKE 'REST:%' 
	            AND TERMINO IS NULL 
	            AND INICIO <= GETDATE() - 2";

            var query = Session.CreateSQLQuery(queryString);

            query.ExecuteUpdate();
        }

        public DadosFilialUsuarioContract ObterDadosFilialPorTokenUsuario(string token)
        {
            // The CNPJ and RazaoSocial aliases must match the property names of
            // DadosFilialUsuarioContract, because AliasToBean maps columns by alias. The join goes
            // from token to user code, then through Utilizacao to the branch and its company.
            string queryString = @"Select f.IDENTIFICADOR as CNPJ, e.Nome as RazaoSocial
            From Empresacad e (NOLOCK)
                inner join Filial_r f (NOLOCK) on e.OID = f.REscopo
                inner join Utilizacao u (NOLOCK) on f.OID = u.RUtilizado 
                inner join web.TokenUsuario t (NOLOCK) on t.CodigoUsuario = u.RITEM 
            Where u.RUnidade = 10449
                and t.hash = :token";

            IList<DadosFilialUsuarioContract> dadosFilial = base.Session.CreateSQLQuery(queryString).SetString("token", token).SetResultTransformer(Transformers.AliasToBean<DadosFilialUsuarioContract>()).List<DadosFilialUsuarioContract>();

            // No match gives null. With several matches, only the first row is returned, in
            // whatever order the query yields.
            if (dadosFilial.Count == 0)
                return null;
            else
                return dadosFilial[0];
        }
    }
}
