/*
 * Tracks, for each integer application session, the set of open connection ids and the time that
 * set last changed. Both are held in static dictionaries, so every instance in the process shares
 * them. Adding and removing a connection update both dictionaries. SessaoAplicativoSemConexoes
 * combines them to decide whether a session has had no connections for longer than the configured
 * expiry. The session listing and the removal method act only on the connection dictionary.
 */
using GalraRo.Core.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Application.Orcamento.CasosDeUso
{
    public class ControleSessoesAplicativoAbertas : IControleSessoesAplicativoAbertas
    {
        /// <summary>
        /// ConcurrentDictionary protects only the map itself; each HashSet is not thread-safe, so
        /// writers lock on the set instance.
        /// </summary>
        private static ConcurrentDictionary<int, HashSet<string>> conexoesPorSessao = new ConcurrentDictionary<int, HashSet<string>>();
        private static ConcurrentDictionary<int, DateTime> ultimaAtualizacaoPorSessao = new ConcurrentDictionary<int, DateTime>();

        public void AdicionarConexao(int sessaoAplicativo, string idConexao)
        {
            HashSet<string> idsDasConexoes = null;

            // If two callers race here, GetOrAdd returns the one stored set to both callers,
            // so every connection id goes into that set.
            if (!conexoesPorSessao.TryGetValue(sessaoAplicativo, out idsDasConexoes))
            {
                idsDasConexoes = new HashSet<string>();
                idsDasConexoes = conexoesPorSessao.GetOrAdd(sessaoAplicativo, idsDasConexoes);
            }

            // The lock serialises Add on the shared set, and the timestamp is written under the
            // same lock.
            lock (idsDasConexoes)
            {
                idsDasConexoes.Add(idConexao);
                ultimaAtualizacaoPorSessao[sessaoAplicativo] = DateTime.Now;
            }
        }

        public void RemoverConexao(int sessaoAplicativo, string idConexao)
        {
            HashSet<string> idsDasConexoes = null;

            // An unknown session is ignored: no entry is created and its timestamp is not touched.
            if (!conexoesPorSessao.TryGetValue(sessaoAplicativo, out idsDasConexoes))
                return;

            lock (idsDasConexoes)
            {
                // Removing the last id leaves an empty set in the dictionary, so the session is
                // still listed by SessoesAplicativoExistentes, with a count of 0.
                idsDasConexoes.Remove(idConexao);
                ultimaAtualizacaoPorSessao[sessaoAplicativo] = DateTime.Now;
            }
        }

        public int NumeroDeConexoesAtivas(int sessaoAplicativo)
        {
            HashSet<string> idsDasConexoes = null;

            if (!conexoesPorSessao.TryGetValue(sessaoAplicativo, out idsDasConexoes))
                return 0;

            return idsDasConexoes.Count;
        }

        public bool SessaoAplicativoSemConexoes(int sessaoAplicativo)
        {
            var segundosDesdeUltimaAtualizacao = new Func<double>(() =>
            {
                // A session with no recorded update reports Int32.MaxValue seconds and so always
                // counts as past the expiry.
                if (!ultimaAtualizacaoPorSessao.ContainsKey(sessaoAplicativo))
                    return Int32.MaxValue;
                return (DateTime.Now - ultimaAtualizacaoPorSessao[sessaoAplicativo]).TotalSeconds;
            });

            // The elapsed time is in seconds. With an expiry of 60, a last update 90 s ago and no
            // connections, the result is true; 30 s ago, or one open connection, gives false.
            return segundosDesdeUltimaAtualizacao() > AuthConfig.TempoExpiracaoSessoesAplicativoSemConexoes &&
                   NumeroDeConexoesAtivas(sessaoAplicativo) == 0;
        }

        public List<int> SessoesAplicativoExistentes()
        {
            // Returns a copied list of the session keys at the time of the call.
            return conexoesPorSessao.Keys.ToList();
        }

        public void RemoverSessaoAplicativo(int sessaoAplicativo)
        {
            HashSet<string> ids = null;
            // Only the connection set is dropped; the last-update time stays in
            // ultimaAtualizacaoPorSessao. A missing key makes TryRemove return false without
            // error.
            conexoesPorSessao.TryRemove(sessaoAplicativo, out ids);
        }
    }
}
