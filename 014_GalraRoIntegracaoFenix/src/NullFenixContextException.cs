/*
 * Builds an exception whose message says the given session id is not in the current request's
 * context.
 */
using GalraRo.Core.Exceptions;

namespace GalraRo.Integracao.Fenix
{
    public class NullFenixContextException : BaseException
    {
        /// <summary>
        /// A null id formats as an empty string in the message.
        /// </summary>
        public NullFenixContextException(int? idSessao)
            : base(string.Format("Não existe a sessão {0} no contexto para a requisição atual.", idSessao))
        {
        }
    }
}
