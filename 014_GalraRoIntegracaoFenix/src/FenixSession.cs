/*
 * Keeps process-wide registries of FenixContext objects and finds the one for the logged-in user.
 * A context is stored under its integer session id or under the string form of its FenixWrapperId.
 * FenixConfig.UsarFenixWrapper decides which registry GetCurrent reads and writes. When no context
 * is found, GetCurrent builds one and registers it only if iniciarSessao is set. Clear and Clear2
 * close the contexts of their registry and empty it, and Remove drops and disposes a single one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core;
using GalraRo.Security;

namespace GalraRo.Integracao.Fenix
{
    /// <summary>
    /// Classe que gerencia as sessões do FenixSession, permitindo obter contexto da sessão atual ou uma sessão para um usuário ou idSessao específico
    /// </summary>
    public static class FenixSession
    {
        static FenixSession()
        {
            _instances2 = new ConcurrentDictionary<String, FenixContext>();
        }

        /// <summary>
        /// Registry keyed by FenixContext.IdSessao, used when wrapper mode is off.
        /// </summary>
        private static readonly ConcurrentDictionary<Int32, FenixContext> _instances = new ConcurrentDictionary<Int32, FenixContext>();
        /// <summary>
        /// Registry keyed by FenixWrapperId.ToString(), used when wrapper mode is on.
        /// </summary>
        private static readonly ConcurrentDictionary<String, FenixContext> _instances2 = new ConcurrentDictionary<String, FenixContext>();
        /// <summary>
        /// Holds the result of GetCurrent while FenixConfig.Teste is set; once it is set, later
        /// calls return it without any lookup.
        /// </summary>
        private static FenixContext _testContext;

        /// <summary>
        /// Returns null for a null context or session id 0; an existing entry with the same id is
        /// overwritten.
        /// </summary>
        public static FenixContext Add(FenixContext context)
        {
            if (context == null || context.IdSessao == 0)
                return null;

            _instances[context.IdSessao] = context;
            return context;
        }

        /// <summary>
        /// Guards on session id 0 like Add, but keys the entry by the wrapper id's string, so
        /// contexts sharing a wrapper id replace each other.
        /// </summary>
        public static FenixContext Add2(FenixContext context)
        {
            if (context == null || context.IdSessao == 0)
                return null;
            _instances2[context.FenixWrapperId.ToString()] = context;
            return context;
        }

        public static void Clear()
        {
            if (_instances == null || _instances.Count==0)
                return;

            // Each context is closed before the registry is emptied.
            foreach (KeyValuePair<Int32, FenixContext> pair in _instances)

                //IMPORTANTE: Usar o Fechar e não o Dispose pois as chamadas Remoting estão 
                //dependendo que os projetos não sejam finalizados precocemente
                pair.Value.Fechar();

            _instances.Clear();
        }

        public static void Clear2()
        {
            if (_instances2.Count == 0)
                return;

            foreach (KeyValuePair<String, FenixContext> pair in _instances2)

                //IMPORTANTE: Usar o Fechar e não o Dispose pois as chamadas Remoting estão 
                //dependendo que os projetos não sejam finalizados precocemente
                pair.Value.Fechar();

            _instances2.Clear();
        }

        /// <summary>
        /// Tries a direct key hit first, otherwise scans for a context that holds idSessao as a
        /// user session. For example, Get(42) with no key 42 returns the context on which
        /// AdicionarSessaoUsuario(42) was called, or null.
        /// </summary>
        public static FenixContext Get(Int32 idSessao)
        {
            return _instances != null && idSessao > 0 && _instances.ContainsKey(idSessao)
                       ? _instances[idSessao]
                       : (from i in _instances where i.Value.PossuiSessaoUsuario(idSessao) select i.Value).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when nothing is registered under the wrapper id's string.
        /// </summary>
        public static FenixContext Get2(FenixWrapperId fenixWrapperId)
        {
            return _instances2.ContainsKey(fenixWrapperId.ToString())
                       ? _instances2[fenixWrapperId.ToString()]
                       : null;
        }

        public static FenixContext GetCurrent(Boolean iniciarSessao = true)
        {
            if (FenixConfig.Teste && _testContext != null)
            {
                return _testContext;
            }

            // Consults only the registry for the configured mode, and yields null when there is no
            // user or no session id.
            Func<FenixContext> lookupForCurrentSessionOrUser = delegate
            {
                if (FenixConfig.UsarFenixWrapper)
                {
                    return UsuarioLogado.Current?.IdSessao != null
                      ? Get2(FenixWrapperId.GetForCurrentUser())
                      : null;
                }
                else
                {
                    return UsuarioLogado.Current?.IdSessao != null
                        ? Get(UsuarioLogado.Current.IdSessao.Value)
                        : null;
                }
            };            

            // Uses session id 0 when there is no user; a user session is added only with a
            // non-empty password and a session id above 7.
            Func<FenixContext> createNewContext = delegate
            {
                FenixWrapperId guid = !FenixConfig.UsarFenixWrapper
                                          ? null
                                          : FenixWrapperId.GetForCurrentUser();
                FenixContext context = new FenixContext(UsuarioLogado.Current?.IdSessao ?? 0, guid);
                if (iniciarSessao && !String.IsNullOrEmpty(UsuarioLogado.Current?.UserCredential?.Password)
                    && UsuarioLogado.Current?.IdSessao > 7)
                {
                    context.AdicionarSessaoUsuario(UsuarioLogado.Current.IdSessao.Value);
                }
                // With iniciarSessao false the new context is not registered, so each such call
                // builds a fresh one.
                if (iniciarSessao)
                {
                    if (FenixConfig.UsarFenixWrapper)
                    {
                        Add2(context);
                    }
                    else
                    {
                        Add(context);
                    }
                }
                return context;
            };

            var result = lookupForCurrentSessionOrUser() ?? createNewContext();
            if (FenixConfig.Teste)
            {
                _testContext = result;
            }

            return result;
        }

        /// <summary>
        /// Disposes the removed context rather than calling Fechar; an absent id changes nothing.
        /// </summary>
        public static void Remove(Int32 idSessao)
        {
            if (_instances == null)
                return;

            _instances.TryRemove(idSessao, out FenixContext context);
            context?.Dispose();
        }
    }
}
