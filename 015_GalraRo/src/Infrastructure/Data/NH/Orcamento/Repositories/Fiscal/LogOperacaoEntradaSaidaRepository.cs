/*
 * Reads entry/exit operation logs of fiscal notes: the latest log of a note order and type, and
 * the output-note log that is awaiting a goods check.
 */
using GalraRo.Domain.Orcamento.Entities.Fiscal.NotaFiscal;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal;
using GalraRo.Fiscal;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using Spring.Transaction.Interceptor;
using System.Data;
using System.Linq;


namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Fiscal
{
    public class LogOperacaoEntradaSaidaRepository : RepositoryBase<LogOperacaoEntradaSaida>, ILogOperacaoEntradaSaidaRepository
    {
        /// <summary>
        /// Spring opens a read-only transaction at read-uncommitted isolation, so rows not yet
        /// committed elsewhere can be returned.
        /// </summary>
        [Transaction(ReadOnly = true, IsolationLevel = IsolationLevel.ReadUncommitted)]
        public LogOperacaoEntradaSaida ObterUltimoLog(int numeroOrdemNota, TipoNotaFiscalLogOperacaoEntradaSaida tipo)
        {
            // Newest DataHora wins, and for equal times the highest NumeroOperacao. It returns
            // null when the note has no log of that type.
            var log = Session.QueryOver<LogOperacaoEntradaSaida>()
                               .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                               .Where(x => x.TipoNF == tipo)
                               .OrderBy(x => x.DataHora).Desc
                               .OrderBy(x => x.NumeroOperacao).Desc
                               .Take(1)
                               .ReadOnly().SingleOrDefault();
            return log;
        }

        /// <summary>
        /// Unlike ObterUltimoLog, this query has no Take(1) and no read-only flag, so changes to
        /// the returned log can be flushed by the session.
        /// </summary>
        public LogOperacaoEntradaSaida ObterNotaOperacaoSaidaAguardandoConferenciaMercadoria(int numeroOrdem)
        {
            LogOperacaoEntradaSaida logOperacaoEntradaSaidaAlias = null;

            // SingleOrDefault throws if more than one output-note log awaiting goods check exists for the same note order;
            // returns null when none is open.
            return Session.QueryOver<LogOperacaoEntradaSaida>(() => logOperacaoEntradaSaidaAlias)
                .Where(() => logOperacaoEntradaSaidaAlias.NumeroOrdemNota == numeroOrdem)
                .Where(() => logOperacaoEntradaSaidaAlias.SituacaoNota == SituacaoConferenciaNotaFiscal.AguardandoConferenciaMercadoria)
                .Where(() => logOperacaoEntradaSaidaAlias.TipoNF == TipoNotaFiscalLogOperacaoEntradaSaida.NotaFiscalSaida)
                .SingleOrDefault();
        }
    }
}
