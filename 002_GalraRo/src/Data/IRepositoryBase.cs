/*
 * Declares the data-access contract for entities of T. IRepositoryGenericoPaginacao holds the
 * paged queries; IRepositoryBase adds counts, single reads, lists and writes. All of them are
 * driven by NHibernate DetachedCriteria, QueryOver or SQL queries. Paged results always come back
 * as a PageMessage<T> built from the PageMessage the caller passes in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using GalraRo.Data.Pagging;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace GalraRo.Data
{
    /// <summary>
    /// Paged queries of a repository of T.
    /// </summary>
    public interface IRepositoryGenericoPaginacao<T>
    {
        PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage);
        PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, Order order);
        PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount);
        PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount, Order order);
        /// <summary>
        /// These generic overloads return pages of TEntity rather than T, so one repository can
        /// page rows of another type.
        /// </summary>
        PageMessage<TEntity> Page<TEntity>(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount);
        PageMessage<TEntity> Page<TEntity>(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount, Order order);
        /// <summary>
        /// Takes the row query and its own separate count query. The type parameter only names the
        /// row type of the returned page.
        /// </summary>
        PageMessage<TypeTransformer> Page<TypeTransformer>(ISQLQuery sqlQuery, ISQLQuery sqlQueryCount, PageMessage pageMessage);
    }

    /// <summary>
    /// Reads and writes of the entities T (NHibernate criteria, QueryOver, paging).
    /// </summary>
    public interface IRepositoryBase<T> : IRepositoryGenericoPaginacao<T>
    {
        int Count(DetachedCriteria criteria);
        int Count(DetachedCriteria criteria, string field);
        T Get(object id);
        T Get(Type entityType, object id);
        /// <summary>
        /// filtro defaults to null, so a call with no arguments passes no filter. T0 is independent
        /// of the repository's T.
        /// </summary>
        IQueryOver<T0> SelectQuery<T0>(Expression<Func<T0, bool>> filtro = null) where T0 : class;
        T StatelessGet(object id);
        T Get(DetachedCriteria criteria);
        T Get(DetachedCriteria criteria, int maxResults);
        T Get(DetachedCriteria criteria, IResultTransformer resultTransformer);
        T Get(DetachedCriteria criteria, IResultTransformer resultTransformer, int maxResults);
        DateTime ObterDataHoraBancoDeDados();
        void Load(T entity, object id);
        IList<T> LoadAll();
        IList<TV> List<TV>(DetachedCriteria criteria);
        IList<T> List(DetachedCriteria criteria);
        /// <summary>
        /// The lock overloads take a LockMode for each string key alongside the criteria.
        /// </summary>
        IList<T> List(DetachedCriteria criteria, Dictionary<string, LockMode> locks);
        IList<T> List(DetachedCriteria criteria, IResultTransformer resultTransformer);
        IList<T> List(DetachedCriteria criteria, IResultTransformer resultTransformer, Dictionary<string, LockMode> locks);
        IList<T> List(string property, object key);
        IList<TEntity> List<TEntity>(string property, object key);
        /// <summary>
        /// Returns an untyped IList and takes the page number, page size and total count as plain
        /// ints instead of a PageMessage.
        /// </summary>
        IList List(DetachedCriteria criteria, int actualPage, int entitiesPerPage, int entitiesCount);
        void Update(T entity);
        void SaveOrUpdate(T entity);
        void Flush();
        void Delete(T entity);
    }
}
