using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Security;
using System;
using System.Collections.Concurrent;
using System.Web;

namespace GalraRo.Web.Cache
{
    /// <summary>
    /// Per-session memoization: each session id owns its own inner dictionary, created at logon or
    /// on first use.
    /// </summary>
    public class UsuarioLogadoCache
    {
        // O cache nesta estrutura eh guardado por sessao de usuario
        private static ConcurrentDictionary<int, ConcurrentDictionary<String, object>> cache;
        private static bool desativar;

        static UsuarioLogadoCache() {
            cache = new ConcurrentDictionary<int, ConcurrentDictionary<String, object>>();
            desativar = !CacheConfig.CacheUsuarioLogadoAtivado;
        }

        private static int sessaoAplicativo()
        {
            return UsuarioLogado.Current.IdSessao.Value;
        }

        private static bool haUsuarioLogado()
        {
            return UsuarioLogado.Current?.IdSessao != null;
        }

        public static R Cachear<A, R>(A a, Func<R> fn)
        {
            var log = new LogMU("UsuarioLogadoCache.Cacher");
            // Same key scheme as the application cache: type, method name and argument text.
            String key = String.Format("{0}.{1}.{2}", fn.Method.DeclaringType.FullName, fn.Method.Name, a);
            // Se nao ha usuario logado, nem cacheia, apenas joga na funcao
            if (!haUsuarioLogado() || desativar)
                return fn();

            // Inicia um cache dummy da sessao caso nao tenha iniciado ainda
            // Isso acontece por exemplo quando o redis ja fica com cache baldio de sessoes inativas
            // e uma nova requisicao que ja veio logada, mas nao iniciou essa cache da sessao, tenta obter algum valor
            if (!cache.ContainsKey(sessaoAplicativo()))
                IniciarCache();

            var dic = cache[sessaoAplicativo()];
            if (dic.ContainsKey(key) && !desativar)
                return (R)dic[key];
            // A null result is stored and returned too, so fn is not rerun for that key within the
            // session.
            dic[key] = fn();
            return (R)dic[key];
        }


        // Este metodo eh chamado no logon e no unlock session para limpar o cache
        public static void IniciarCache()
        {
            // Replaces any existing dictionary, so calling it again discards that session's cached
            // values.
            if (haUsuarioLogado() && !desativar)  // So inicia se houver algum usuario logado, obviamente
                cache[sessaoAplicativo()] = new ConcurrentDictionary<String,object>();
        }

        public static void FinalizarCache()
        {
            // Without a logged-in session the entry is left in place; removal needs the current
            // session id.
            if (haUsuarioLogado() && !desativar)  // So finaliza se houver algum usuario logado, obviamente
            {
                ConcurrentDictionary<String, object> waste;
                cache.TryRemove(sessaoAplicativo(), out waste);
            }
        }

    }
}
