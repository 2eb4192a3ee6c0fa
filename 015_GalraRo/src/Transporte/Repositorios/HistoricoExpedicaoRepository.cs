/*
 * Reads delivery history. One query lists an invoice's entries in a given situation through
 * QueryOver. The other reads a forecast delivery date with raw SQL under a read-only,
 * read-uncommitted transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Data;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using Spring.Transaction.Interceptor;

namespace GalraRo.Transporte.Repositorios
{
    public class HistoricoExpedicaoRepository : RepositoryBase<HistoricoExpedicao>, IHistoricoExpedicaoRepository
    {
        /// <summary>
        /// Both conditions must hold, so the result is the entries for invoice numOrd that are in
        /// exactly this situation, or an empty list.
        /// </summary>
        public IList<HistoricoExpedicao> ObterPorSituacao(int numOrd, SituacaoHistoricoExpedicao situacao)
        {
            return Session.QueryOver<HistoricoExpedicao>()
                .Where(x => x.NotaFiscal.Codigo == numOrd)
                .Where(x => x.Situacao == situacao)
                .List();
        }

        [Transaction(System.Data.IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public DateTime ObterDataPrevisaoEntrega(int numOrdemNotaSaida)
        {
            // Only type '3' history rows of this invoice are read, and TOP 1 keeps at most one of
            // their dtprevent values.
            var dataPrevisaoEntrega = Session.CreateSQLQuery(@"select TOP 1 dtprevent from histentcad (NOLOCK) where numord = :numOrdemNotaSaida and tipohist = '3' ")
            .SetInt64("numOrdemNotaSaida", numOrdemNotaSaida)
                .UniqueResult<DateTime>();
            return dataPrevisaoEntrega;
        }
    }
}
