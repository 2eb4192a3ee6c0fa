/*
 * Repository contract for LogAntecipacao entries, registered through ObjectMap. It adds a read by
 * payable account id, which is read-only by default, and two ways to write a log line for that
 * account.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;

namespace GalraRo.Integracao.Repositorios
{
    [ObjectMap("LogAntecipacaoRepository")]
    public interface ILogAntecipacaoRepository : IRepositoryBase<LogAntecipacao>
    {
        IList<LogAntecipacao> ObterPorContaPagar(int oidContaPagar, bool somenteLeitura = true);
        void GravarLog(int oidContaPagar,
                                    string historico, 
                                    int? oidMovimento = null, 
                                    int? oidConta2 = null, 
                                    int? oidCapital = null, 
                                    bool? capitalProprio = null,
                                    decimal? valor = null);

        /// <summary>
        /// A call with only the account id and the history text binds to this overload, because C#
        /// prefers the candidate that needs no default arguments. The longer overload is chosen
        /// only when an extra value is passed.
        /// </summary>
        void GravarLog(int oidContaPagar, 
                                    string historico);
    }
}
