/*
 * Declares lookups of a parameter by internal name, optionally narrowed by an int oid, plus Igual
 * checks that compare a parameter with a string, where caseSensitive defaults to false.
 */
using GalraRo.Core;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.Parametro.ObterParametroUseCase
{
    [ObjectMap("ObterParametro")]
    public interface IObterParametro
    {
        ResultadoOperacao<ObterParametroOutput1> Obter(string nomeInterno, ISession session);
        ResultadoOperacao<ObterParametroOutput1> Obter(string nomeInterno, int oid, ISession session);
        /// <summary>
        /// T cannot be inferred from these arguments, so a call without an explicit type argument
        /// binds to the non-generic overload. Write Obter&lt;T&gt; to get
        /// ObterParametroOutput2&lt;T&gt;.
        /// </summary>
        ResultadoOperacao<ObterParametroOutput2<T>> Obter<T>(string nomeInterno, ISession session);

        bool Igual(string nomeInterno, int oid, string valor, ISession session, bool caseSensitive = false);
        bool Igual(string nomeInterno, string valor, ISession session, bool caseSensitive = false);
    }
}
