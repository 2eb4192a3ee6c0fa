/*
 * Holds values in one static dictionary shared by all instances, so each value is written once and
 * read once. The key joins id, name and the managed thread ID, so a value is visible only to the
 * thread that wrote it.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

namespace GalraRo.Infrastructure.CC.Core
{
    public class Flash
    {
        static ConcurrentDictionary<string, object> dict = new ConcurrentDictionary<string, object>();

        public void Escrever(string id, string nome, object valor)
        {
            var chave = MontarChave(id, nome);

            // The first write wins, and a later write to the same key is ignored.
            if (dict.ContainsKey(chave)) return;

            dict.TryAdd(chave, valor);
        }

        public T Ler<T>(string id, string nome, object default_ = null, bool manterEmMemoria = false)
        {
            var chave = MontarChave(id, nome);
            object valor = null;
            var _existe = dict.TryGetValue(chave, out valor);

            // A missing key returns default_ when it is given, and default(T) otherwise.
            if (!_existe && default_ == null) valor = default(T);
            else if (!_existe) valor = default_;

            if (_existe) {
                // A read consumes the entry unless manterEmMemoria is true. A second read then
                // returns the default.
                if (!manterEmMemoria) dict.TryRemove(chave, out object valorRemovido);
            }

            // The cast throws if the stored value or default_ is not a T.
            return (T)valor;
        }

        private string MontarChave(string id, string nome)
        {
            return $"{id}_{nome}_{Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
