/*
 * Authenticates users and manages their sessions through repositories, while group, password and
 * save operations on a user are forwarded through an InvokeContext2 call on the user's dynamic
 * instance. Autenticar first runs FazerLoginUsuario, which checks the login and password hash,
 * validates the application licence, and creates or reuses a SessaoDeUso before saving a
 * SessaoAplicativo. Autenticar then builds a UserCredential carrying branch, company and display
 * data. FazerLogoffUsuario closes an application session and, once no open application sessions
 * remain under its usage session, closes that usage session too. ValidarSenha repeats the login
 * hash comparison without creating any session.
 */
using System;
using System.Data;
using System.Linq;
using GalraRo.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Domain;
using GalraRo.Domain.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Seguranca;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca;
using GalraRo.Entidades.Seguranca;
using GalraRo.Integracao.Fenix;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Seguranca.Contratos;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Core.Security.Credentials;

namespace GalraRo.Seguranca.Regras
{
    public class UsuarioRulesFenixWrapper : IUsuarioRules
    {
        public void AdicionarGrupo(Usuario usuario, int codigoGrupo)

        {
            // The context is obtained for the current user and disposed right after the single
            // call, so each group change is its own invocation.
            using (InvokeContext2 fenixContext = InvokeContext2.GetForCurrentUser())
            {
                fenixContext.CallInstanceMethod(usuario.DynamicInstanceClass, "AdicionarGrupo", new object[] { codigoGrupo }).@_();
            }
        }

        /// <summary>
        /// Session lookups and inserts in this method run inside a transaction at ReadUncommitted
        /// isolation.
        /// </summary>
        [TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public SessaoAplicativo FazerLoginUsuario(AutenticarContract autenticar)
        {
            // The login is upper-cased and trailing spaces are trimmed before lookup, so "admin "
            // and "ADMIN" find the same user; the hash below uses this same normalized form.
            Usuario usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(autenticar.Usuario.ToUpper().TrimEnd());

            if (usuario == null)
                throw new DomainLayerException("Usuário ou senha inválidos.");

            // The hash input is the normalized login followed by the password with trailing spaces
            // trimmed, e.g. login "admin " with password "abc " gives "ADMINabc". An unknown user
            // and a wrong password raise the same message.
            if (usuario.SenhaCriptografada != MuCriptografia.Criptografar(autenticar.Usuario.ToUpper().TrimEnd() + autenticar.Senha.TrimEnd(), 11))
                throw new DomainLayerException("Usuário ou senha inválidos.");

            Aplicativo aplicativo = DomainBaseRepository<Aplicativo, IAplicativoRepository>.Repository.Get(autenticar.OidAplicativo);

            if (aplicativo == null)
                throw new DomainLayerException("Aplicativo sem autorização de uso.");

            // Licence checks use the caller's Sistema and Estacao; any rejection comes from
            // Aplicativo, not from this method.
            aplicativo.ValidarLicencaUso(autenticar.Sistema, autenticar.Estacao);


            // The REST test is case-insensitive through ToUpper, so "rest" callers get the fixed
            // value 7 and never look up a workstation session.
            int sessaoUsoCorrente = autenticar.Sistema.ToUpper() == "REST"
                                       ? 7
                                       : DomainBaseRepository<SessaoDeUso, ISessaoDeUsoRepository>.Repository.ObterSessaoUsoCorrente(autenticar.Estacao);

            // Non-REST callers with a current session of 7 or less get a new SessaoDeUso; e.g. a
            // lookup returning 5 creates one, while a lookup returning 12 reuses 12.
            if (sessaoUsoCorrente <= 7 && autenticar.Sistema.ToUpper() != "REST")
            {
                var sessaoDeUso = new SessaoDeUso
                {
                    Situacao = 1,
                    Termino = null
                };
                sessaoDeUso.SaveOrUpdate();
                // Flushing here makes the new Oid available to the next line.
                sessaoDeUso.Flush();
                sessaoUsoCorrente = sessaoDeUso.Oid;
            }

            // If a newly created SessaoDeUso still has an Oid of 7 or less for a non-REST caller,
            // no SessaoAplicativo is saved and the method returns null.
            if (sessaoUsoCorrente > 7 || autenticar.Sistema.ToUpper() == "REST")
            {
                var sessaoAplicativo = new SessaoAplicativo
                {
                    OidSessaoDeUso = sessaoUsoCorrente,
                    OidUsuario = usuario.Codigo,
                    Estacao = autenticar.Estacao,
                    OidAplicativo = autenticar.OidAplicativo,
                    Executavel = autenticar.Sistema + "-Versão:" + FenixConfig.VersaoAplicacao
                };
                sessaoAplicativo.SaveOrUpdate();
                sessaoAplicativo.Flush();

                return sessaoAplicativo;
            }
            return null;
        }

        public UserCredential Autenticar(AutenticarContract autenticar)
        {
            SessaoAplicativo sessao = FazerLoginUsuario( autenticar);

            // The user is reloaded by the session's OidUsuario rather than reusing the lookup done
            // during login.
            Usuario usuario = DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(sessao.OidUsuario);

            if (usuario == null)
            {
                return null;
            }

            var credencial = new UserCredential
            {
                Id = usuario.Codigo,
                SessionId = sessao.Oid,
                Password = autenticar.Senha,
                Login = autenticar.Usuario,
                Name = autenticar.Usuario,
            };
            // Both checks run before any AddData call, so the later chains through Filial, Pessoa,
            // EnderecoComercial and Cidade can be read directly.
            if(usuario.Filial == null)
            {
                throw new DomainLayerException("Não foi possível recuperar dados da filial " + usuario.Filial?.Codigo);
            }
            if(usuario.Filial?.Pessoa?.EnderecoComercial?.Cidade == null)
            {
                throw new DomainLayerException("Não foi possível recuperar endereço da filial " + usuario.Filial.Codigo);
            }

            credencial.AddData("OidUsuario", usuario.Codigo);
            credencial.AddData("OidFilial", usuario.Filial.Oid);
            credencial.AddData("CodigoFilial", usuario.Filial.Codigo);
            credencial.AddData("Filial", usuario.Filial.Nome);
            credencial.AddData("RazaoSocialFilial", usuario.Filial.Pessoa.RazaoSocial);
            credencial.AddData("CidadeFilial", usuario.Filial.Pessoa.EnderecoComercial.Cidade.Nome);
            credencial.AddData("UFFilial", usuario.Filial.Pessoa.EnderecoComercial.Cidade.Estado.Sigla);
            credencial.AddData("OidEmpresa", usuario.Empresa.Oid);
            credencial.AddData("NomeEmpresa", usuario.Empresa.Nome);
            credencial.AddData("RazaoSocialEmpresa", usuario.Empresa.RazaoSocial);
            credencial.AddData("CodigoEmpresa", usuario.Empresa.Codigo);
            credencial.AddData("Estacao", autenticar.Estacao);
            // Administrador is stored as false when the user's value is null.
            credencial.AddData("Administrador", usuario?.Administrador ?? false);
            credencial.AddData("BarraLateralFixada", usuario.BarraLateralFixada );
            credencial.AddData("MenuTotalFixado", usuario.MenuTotalFixado );
            credencial.AddData("MenuInicialFavorito", usuario.MenuInicialFavorito ?? string.Empty);
            Usuario usuarioCorFundo = null;
            // The user with id 1 is loaded only when a color is missing; the fallback order is the
            // user's own color, then that user's color, then a fixed literal.
            if (usuario.CorFundo == null || usuario.CorTexto == null)
                usuarioCorFundo = GalraRo.Spring.Data.DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Get(1);

            credencial.AddData("CorFundo", usuario.CorFundo ?? usuarioCorFundo.CorFundo ?? "#FFFFCC");
            credencial.AddData("CorTexto", usuario.CorTexto ?? usuarioCorFundo.CorTexto ?? "#000000");
            return credencial;
        }

        public void DefinirGrupoPrincipal(Usuario usuario, int codigoGrupo)
        {
            using (InvokeContext2 fenixContext = InvokeContext2.GetForCurrentUser())
            {
                fenixContext.CallInstanceMethod(usuario.DynamicInstanceClass, "DefinirGrupoPrincipal",
                                                new object[] { codigoGrupo }).@_();
            }
        }

        public void DefinirSenha(Usuario usuario, string senha)
        {
            // A null or empty password leaves the user unchanged without raising an error.
            if (string.IsNullOrEmpty(senha)) return;
            using (InvokeContext2 fenixContext = InvokeContext2.GetForCurrentUser())
            {
                fenixContext.CallInstanceMethod(usuario.DynamicInstanceClass, "DefinirSenha", new object[] { senha }).@_();
            }
        }

        public void ExcluirGrupo(Usuario usuario, int codigoGrupo)
        {
            using (InvokeContext2 fenixContext = InvokeContext2.GetForCurrentUser())
            {
                // Removing a group maps to the dynamic instance method named "RemoverGrupo".
                fenixContext.CallInstanceMethod(usuario.DynamicInstanceClass, "RemoverGrupo", new object[] { codigoGrupo }).@_();
            }
        }

        public void FazerLogoffUsuario(int sessionId)
        {
            // Only session ids greater than 7 are processed; smaller ids make the method do
            // nothing.
            if (sessionId > 7)
            {
                try
                {
                    var sessao = DomainBaseRepository<SessaoAplicativo, ISessaoAplicativoRepository>.Repository.Get(sessionId);
                    var sessionDeUso = sessao.OidSessaoDeUso;
                    // A TerminoSessao of DateTime.MinValue is treated the same as null, so an
                    // already-ended session keeps its original end time.
                    if (sessao.TerminoSessao == null || sessao.TerminoSessao == DateTime.MinValue)
                    {
                        sessao.TerminoSessao = DateTime.Now;
                        sessao.SaveOrUpdate();
                        sessao.Flush();
                    }
                    if (sessionDeUso > 7)
                    {
                        var query = DomainBaseRepository<SessaoAplicativo, ISessaoAplicativoRepository>.Repository
                                                                           .ObterSessoesAplicativoPorSessaoDeUso(sessionDeUso).Where(x => !x.TerminoSessao.HasValue);
                                                                 
                        
                        // The usage session is closed only when every application session under it
                        // has an end time, e.g. after the last of two open sessions logs off.
                        if (query.Count() == 0)
                        {
                            var sessionDeUsoObj = DomainBaseRepository<SessaoDeUso, ISessaoDeUsoRepository>.Repository.Get(sessionDeUso);
                            if (sessionDeUsoObj != null && (sessionDeUsoObj.Termino == null || sessionDeUsoObj.Termino == DateTime.MinValue))
                            {
                                sessionDeUsoObj.Termino = DateTime.Now;
                                // Closing a usage session sets Situacao to 3 alongside the end
                                // time.
                                sessionDeUsoObj.Situacao = 3;
                                sessionDeUsoObj.SaveOrUpdate();
                                sessionDeUsoObj.Flush();
                            }
                        }
                    }
                }
                catch (Exception errorCode)
                {
                    string error = errorCode.Message;
                }
            }
        }

        public bool ValidarSenha(string login, string senha)
        {
            try
            {
                Usuario usuario = GalraRo.Spring.Data.DomainBase<Usuario, IUsuarioRepository, IUsuarioRules>.Repository.Obter(login.ToUpper().TrimEnd());

                if (usuario == null)
                    return false;

                // Returns true only when the stored hash equals the hash of the normalized login
                // plus trimmed password, the same rule used by FazerLoginUsuario; an unknown login
                // returns false.
                return usuario.SenhaCriptografada == MuCriptografia.Criptografar(login.ToUpper().TrimEnd() + senha.TrimEnd(), 11);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SalvarPelaDll(Usuario usuario)
        {
            using (InvokeContext2 fenixContext = InvokeContext2.GetForCurrentUser())
            {
                // Saving goes through the dynamic instance's "Gravar" method with no arguments,
                // not through a repository.
                fenixContext.CallInstanceMethod(usuario.DynamicInstanceClass, "Gravar").@_();
            }
        }

    }
}
