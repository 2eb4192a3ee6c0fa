/*
 * Handles user login, authentication, logoff and user maintenance. FazerLoginUsuario checks the
 * password and license, reuses or opens a usage session for the station, and records an
 * application session. Autenticar builds on that result to produce a credential loaded with
 * branch, company and display data. FazerLogoffUsuario closes the application session, and closes
 * the usage session too once none of its application sessions remain open. Group, password and
 * save operations run through an InvokeContext over the current FenixSession and the user's
 * DynamicInstance. The static flag below is shared by every instance.
 */
using System;
using System.Data;
using System.Linq;

using GalraRo.Entidades.Seguranca;
using GalraRo.Entidades.Comum;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Seguranca;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Repositorios.Comum;
using GalraRo.Seguranca.Contratos;
using GalraRo.Data;
using GalraRo.Spring.Data;
using Spring.Transaction.Interceptor;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Security.Cryptography;
using GalraRo.Core.Security.Credentials;
using GalraRo.Integracao.Fenix;
using GalraRo.Core;

namespace GalraRo.Seguranca.Regras
{
    public class UsuarioRules : GalraRo.Regras.Seguranca.IUsuarioRules
    {
        /// <summary>
        /// Cached flag with three states: -1 means not read yet, 0 means the remote session id
        /// replaces the station, and 1 means the station name is kept. Once set, it is not read
        /// again while the process runs.
        /// </summary>
        private static int _UsarNomeEstacaoTS = -1;

        public void AdicionarGrupo(Usuario usuario, int codigoGrupo)
        {
            // The using block disposes the context after the single call, so each group change
            // runs in its own context.
            using (var h = new InvokeContext(FenixSession.GetCurrent(true), usuario.DynamicInstance))
            {
                h.Call(i => i.AdicionarGrupo(codigoGrupo), true, false, null, true);
            }
        }

        [Transaction(IsolationLevel.ReadUncommitted)]
        public Domain.Orcamento.Entities.Seguranca.SessaoAplicativo FazerLoginUsuario(AutenticarContract autenticar)
        {
            var estacao = autenticar.Estacao;
            var executavel = autenticar.Sistema + "-Versão:" + FenixConfig.VersaoAplicacao;

            if (autenticar.IdSessaoRemota > 0) //! significa q esta na nuvem e eh terminal server
            {
                if (_UsarNomeEstacaoTS == -1)
                {
                    // Set to 0 before the lookup, so a missing DadoAdicional record or any value
                    // other than "1" leaves the substitution turned on.
                    _UsarNomeEstacaoTS = 0;
                    var dado = DomainBaseRepository<DadoAdicional, IDadoAdicionalRepository>.Repository.Obter(33878, true);
                    if (dado != null)
                        if (dado.Padrao?.Trim() == "1")
                            _UsarNomeEstacaoTS = 1;
                }

                // Example: station "PC01" with IdSessaoRemota 5 adds "-PC01" to executavel and
                // sets estacao to "5". The license check and the usage-session lookup then use the
                // remote session id, not the machine name.
                if (_UsarNomeEstacaoTS == 0)
                {
                    executavel += "-" + estacao;
                    estacao = autenticar.IdSessaoRemota.ToString();
                }
            }

            // The login is upper-cased and trailing spaces are trimmed. An unknown user gets the
            // same message as a wrong password.
            var usuario = DomainBase<Usuario, IUsuarioRepository, GalraRo.Regras.Seguranca.IUsuarioRules>.Repository.Obter(autenticar.Usuario.ToUpper().TrimEnd())
                ?? throw new DomainLayerException("Usuário ou senha inválidos.");

            // The stored value is compared with MuCriptografia.Criptografar applied to the
            // normalized login followed by the password with trailing spaces trimmed. The password
            // keeps its case.
            if (usuario.SenhaCriptografada != MuCriptografia.Criptografar(autenticar.Usuario.ToUpper().TrimEnd() + autenticar.Senha.TrimEnd(), 11))
                throw new DomainLayerException("Usuário ou senha inválidos.");

            var aplicativo = DomainBaseRepository<Aplicativo, IAplicativoRepository>.Repository.Get(autenticar.OidAplicativo)
                ?? throw new DomainLayerException("Aplicativo sem autorização de uso.");

            // Runs before any session row is written, so a failed license check leaves nothing
            // persisted.
            aplicativo.ValidarLicencaUso(autenticar.Sistema, estacao);

            // "REST" skips the lookup and uses the fixed id 7. For other systems, any id up to 7
            // counts as no current usage session.
            int idU = autenticar.Sistema.ToUpper() == "REST" ? 7 : DomainBaseRepository<SessaoDeUso, ISessaoDeUsoRepository>.Repository.ObterSessaoUsoCorrente(estacao);
            if (idU <= 7 && autenticar.Sistema.ToUpper() != "REST") //! nao encontrou sessao de uso, entao inicia uma nova
            {
                // Situacao 1 marks a new open session. Flush is needed so that Oid is assigned
                // before it is read below.
                var sessaoUso = new Entidades.Seguranca.SessaoDeUso() { Situacao = 1, Termino = null };
                sessaoUso.SaveOrUpdate();
                sessaoUso.Flush();
                idU = sessaoUso.Oid;
            }

            // For non-REST systems this is true only when idU, found or newly created, is above 7.
            // Otherwise the method returns null.
            if (idU > 7 || autenticar.Sistema.ToUpper() == "REST")
            {
                var sessaop = new Domain.Orcamento.Entities.Seguranca.SessaoAplicativo()
                {
                    OidSessaoDeUso = idU,
                    OidUsuario = usuario.Codigo,
                    Estacao = estacao,
                    OidAplicativo = autenticar.OidAplicativo,
                    Executavel = executavel
                };

                // Flushed so that Oid is set before Autenticar uses it as the credential's
                // SessionId.
                sessaop.SaveOrUpdate();
                sessaop.Flush();

                return sessaop;
            }

            return null;
        }

        public UserCredential Autenticar(AutenticarContract autenticar)
        {
            var sessaoAplicativo = this.FazerLoginUsuario(autenticar);
            // The user is reloaded by the OidUsuario saved in the application session, not looked
            // up again by login.
            var usuario = DomainBase<Usuario, IUsuarioRepository, GalraRo.Regras.Seguranca.IUsuarioRules>.Repository.Obter(sessaoAplicativo.OidUsuario);

            if (usuario is null)
            {
                return null;
            }

            var userCredential = new UserCredential()
            {
                Id = usuario.Codigo,
                SessionId = sessaoAplicativo.Oid,
                Password = autenticar.Senha,
                Login = autenticar.Usuario,
                Name = autenticar.Usuario,
            };

            // These checks run after the application session is already saved, so a user without a
            // branch or branch city throws but still leaves a session row behind.
            if (usuario.Filial is null)
            {
                throw new DomainLayerException("Não foi possível recuperar dados da filial do usuário " + usuario.Codigo);
            }

            if (usuario.Filial.Pessoa?.EnderecoComercial?.Cidade is null)
            {
                throw new DomainLayerException("Não foi possível recuperar endereço da filial " + usuario.Filial.Codigo);
            }

            // Callers read these values back by key name, so renaming a key breaks them.
            userCredential.AddData("OidUsuario", usuario.Codigo);
            userCredential.AddData("OidFilial", usuario.Filial.Oid);
            userCredential.AddData("CodigoFilial", usuario.Filial.Codigo);
            userCredential.AddData("Filial", usuario.Filial.Nome);
            userCredential.AddData("RazaoSocialFilial", usuario.Filial.Pessoa.RazaoSocial);
            userCredential.AddData("CidadeFilial", usuario.Filial.Pessoa.EnderecoComercial.Cidade.Nome);
            userCredential.AddData("UFFilial", usuario.Filial.Pessoa.EnderecoComercial.Cidade.Estado.Sigla);
            userCredential.AddData("OidEmpresa", usuario.Empresa.Oid);
            userCredential.AddData("NomeEmpresa", usuario.Empresa.Nome);
            userCredential.AddData("RazaoSocialEmpresa", usuario.Empresa.RazaoSocial);
            userCredential.AddData("CodigoEmpresa", usuario.Empresa.Codigo);
            userCredential.AddData("Estacao", autenticar.Estacao);
            userCredential.AddData("Administrador", usuario?.Administrador ?? false);
            userCredential.AddData("BarraLateralFixada", usuario.BarraLateralFixada);
            userCredential.AddData("MenuTotalFixado", usuario.MenuTotalFixado);
            userCredential.AddData("MenuInicialFavorito", usuario.MenuInicialFavorito ?? string.Empty);

            Usuario usuarioPadrao = null;
            // User 1 is fetched only when a color is missing. Each color then falls back from the
            // user, to user 1, to a literal. Example: CorFundo null on both gives "#FFFFCC".
            if (usuario.CorFundo is null || usuario.CorTexto is null)
            {
                usuarioPadrao = DomainBase<Usuario, IUsuarioRepository, GalraRo.Regras.Seguranca.IUsuarioRules>.Repository.Get(1);
            }

            userCredential.AddData("CorFundo", usuario.CorFundo ?? usuarioPadrao.CorFundo ?? "#FFFFCC");
            userCredential.AddData("CorTexto", usuario.CorTexto ?? usuarioPadrao.CorTexto ?? "#000000");

            return userCredential;
        }

        public void DefinirGrupoPrincipal(Usuario usuario, int codigoGrupo)
        {
            using (var h = new InvokeContext(FenixSession.GetCurrent(true), usuario.DynamicInstance))
            {
                h.Call(i => i.DefinirGrupoPrincipal(codigoGrupo), true, false, null, true);
            }
        }

        public void DefinirSenha(Usuario usuario, string senha)
        {
            // A null or empty password does nothing at all, so blank input cannot replace an
            // existing password.
            if (String.IsNullOrEmpty(senha))
                return;

            using (var h = new InvokeContext(FenixSession.GetCurrent(true), usuario.DynamicInstance))
            {
                h.Call(i => i.DefinirSenha(senha), true, false, null, true);
            }
        }

        public void ExcluirGrupo(Usuario usuario, int codigoGrupo)
        {
            using (var h = new InvokeContext(FenixSession.GetCurrent(true), usuario.DynamicInstance))
            {
                h.Call(i => i.RemoverGrupo(codigoGrupo), true, false, null, true);
            }
        }

        public void FazerLogoffUsuario(int sessionId)
        {
            // Ids of 7 or less are ignored, matching the threshold used at login.
            if (sessionId > 7)
            {
                try
                {
                    // Any failure, including an id with no matching row, is swallowed by the empty
                    // catch, so logoff never throws to the caller.
                    var s = DomainBaseRepository<Domain.Orcamento.Entities.Seguranca.SessaoAplicativo, ISessaoAplicativoRepository>.Repository.Get(sessionId);
                    var oidSvUso = s.OidSessaoDeUso;

                    // A null or DateTime.MinValue end means the session is still open, so an
                    // earlier end time is never overwritten.
                    if (s.TerminoSessao == null || s.TerminoSessao == DateTime.MinValue)
                    {
                        s.TerminoSessao = DateTime.Now;
                        s.SaveOrUpdate();
                        s.Flush();
                    }

                    if (oidSvUso > 7)
                    {
                        var abertas = DomainBaseRepository<Domain.Orcamento.Entities.Seguranca.SessaoAplicativo, ISessaoAplicativoRepository>.Repository.ObterSessoesAplicativoPorSessaoDeUso(oidSvUso)
                            .Where(x => x.TerminoSessao == null);

                        // The usage session is closed only when no application session under it
                        // still has a null TerminoSessao. Situacao 3 marks it finished.
                        if (abertas.Count() == 0)
                        {
                            var sessUso = DomainBaseRepository<SessaoDeUso, ISessaoDeUsoRepository>.Repository.Get(oidSvUso);

                            if (sessUso != null && (sessUso.Termino == null || sessUso.Termino == DateTime.MinValue))
                            {
                                sessUso.Termino = DateTime.Now;
                                sessUso.Situacao = 3;

                                sessUso.SaveOrUpdate();
                                sessUso.Flush();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public void SalvarPelaDll(Usuario usuario)
        {
            // Unlike the group and password calls, this passes an extra false to InvokeContext
            // before calling Gravar.
            using (var h = new InvokeContext(FenixSession.GetCurrent(true), usuario.DynamicInstance, false))
            {
                h.Call(f => f.Gravar(), true, false, null, true);
            }
        }

        public bool ValidarSenha(string login, string senha)
        {
            // With no current FenixSession, a new FenixContext(-1, null) is used, so validation
            // still runs outside a logged-in session.
            var h = FenixSession.GetCurrent(true) ?? new FenixContext(-1, null);
            return h.ValidarSenhaUsuario(login, senha);
        }
    }
}
