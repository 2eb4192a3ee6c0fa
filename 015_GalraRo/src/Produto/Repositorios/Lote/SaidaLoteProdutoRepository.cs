/*
 * Handles outgoing batch records. It marks one record as updated through raw SQL, lists an
 * invoice's records together with their batch, and saves a record after filling in its warehouse
 * code. SaveOrUpdate flushes at once so the write reaches the database inside the declared
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Impl;
using NHibernate.Linq;
using NHibernate.Loader.Criteria;
using NHibernate.Persister.Entity;
using NHibernate.Transform;

using GalraRo.Entidades.Produto;

using Spring.Transaction.Interceptor;
using System.Data;


namespace GalraRo.Produto.Repositorios.Lote
{
	public class SaidaLoteProdutoRepository : RepositoryBase<SaidaLoteProduto>, ISaidaLoteProdutoRepository
	{
		public void ConfirmarLote(int id)
		{
			// Plain SQL bypasses the session, so a SaidaLoteProduto already loaded in this session
			// keeps its old Atualizado value.
			Int32 affectedRecords = Session.CreateSQLQuery(
				"Update SaidaLote Set Atualizado = 1 where ID =:id"
			)
			.SetInt32("id", id)
			.ExecuteUpdate();
		}

		public IList<SaidaLoteProduto> ListarPorNotaFiscal(Int32 codigoNotaFiscal)
		{
			SaidaLoteProduto saidaLoteProdutoAlias = null;
			LoteProduto loteProdutoAlias = null;

			ICriteria criteria = Session.QueryOver<SaidaLoteProduto>(() => saidaLoteProdutoAlias)
				.Left.JoinAlias(() => saidaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
				.Where(() => saidaLoteProdutoAlias.NumeroOrdem == codigoNotaFiscal).UnderlyingCriteria;

			CriteriaImpl impl = criteria as CriteriaImpl;
			ISessionImplementor session = impl.Session;
			ISessionFactoryImplementor factory = session.Factory;
			string[] implementors = factory.GetImplementors(impl.EntityOrClassName);
			CriteriaLoader loader = new CriteriaLoader(
				factory.GetEntityPersister(implementors[0]) as IOuterJoinLoadable,
				factory,
				impl,
				implementors[0],
				session.EnabledFilters);

			string sql = loader.SqlString.ToString();

			// The left join loads each record's LoteProduto in the same query and keeps records
			// that have no batch. NumeroOrdem is matched against the invoice code.
			IList<SaidaLoteProduto> saidaLotes = Session.QueryOver(() => saidaLoteProdutoAlias)
				.Left.JoinAlias(() => saidaLoteProdutoAlias.LoteProduto, () => loteProdutoAlias)
				.Where(() => saidaLoteProdutoAlias.NumeroOrdem == codigoNotaFiscal)
				.List();

			// An invoice without records raises RegisterNotFoundException, so callers never
			// receive an empty list from this method.
			if (saidaLotes == null || !saidaLotes.Any())
				throw new RegisterNotFoundException();

			return saidaLotes;
		}

        [Transaction(IsolationLevel.ReadUncommitted)]
		public void SaveOrUpdate(SaidaLoteProduto saidaLote)
		{
            // A null or empty warehouse code is replaced by a single space before saving, so this
            // method never writes null or an empty string to that column.
            if (string.IsNullOrEmpty(saidaLote.CodigoDeposito))
                saidaLote.CodigoDeposito = " ";

            base.SaveOrUpdate(saidaLote);
            base.Flush();
        }
    }
}
