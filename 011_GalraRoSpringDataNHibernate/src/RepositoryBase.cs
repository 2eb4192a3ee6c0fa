/*
 * Provides a generic NHibernate repository on top of Spring's HibernateDaoSupport. Most reads bind
 * a DetachedCriteria to the session passed into a HibernateTemplate callback. SelectQuery, the
 * database-time query and the four-int List overload use the Session property directly. Every
 * write except Load flushes at once, so its SQL reaches the database inside the call. The criteria
 * paging methods count on a clone of the criteria, then set first and max results on the original
 * before listing, and they store the count in the caller's PageMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.NHibernate.Mapping.EnumMapper;
using GalraRo.Data.Pagging;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Data.NHibernate;
using Spring.Data.NHibernate.Generic;
using Spring.Data.NHibernate.Generic.Support;

namespace GalraRo.Spring.Data.NHibernate
{
    /// <summary>
    /// T is constrained to ITransformable because the typed Page overload casts results to
    /// ITransformable before calling TransformList.
    /// </summary>
    public class RepositoryBase<T> : HibernateDaoSupport, IRepositoryBase<T> where T : ITransformable
    {
        #region IRepositoryBase<T> Members

        public int Count(DetachedCriteria criteria)
        {
            // Counts distinct values of the property named "Id", so T's mapping must have a
            // property by that name.
            return Count(criteria, "Id");
        }

        public int Count(DetachedCriteria criteria, string field)
        {
            // GetExecutableCriteria binds the detached criteria's own underlying criteria, so the
            // projection set here stays on the object passed in; Page therefore counts on a clone.
            return HibernateTemplate.Execute(session => criteria.GetExecutableCriteria(session).SetProjection(Projections.CountDistinct(field)).UniqueResult<int>());
                                               
        }

        public virtual T Get(object id)
        {
            // Falls back to typeof(T) when ObjectFactory.GetType returns null, so the entity type
            // used for the lookup can differ from T.
            Type entityType = ObjectFactory.GetType<T>() ?? typeof(T);
            return Get(entityType, id);
        }

        public T Get(Type entityType, object id)
        {
            // session.Get returns null when no row matches, and that null is cast to T.
            return HibernateTemplate.Execute(session => (T)session.Get(entityType, id));
        }

        public IQueryOver<T0> SelectQuery<T0>(Expression<Func<T0, bool>> filtro = null) where T0 : class
        {
            // A fresh T0 instance acts only as the alias target for the lambda;
            // Activator.CreateInstance needs a public parameterless constructor.
            var alias = Activator.CreateInstance<T0>();
            var query = Session.QueryOver<T0>(() => alias);
            // Where is called only when a filter is given.
            if (filtro != null)
                query.Where(filtro);
            return query;
        }

        /// <summary>
        /// Reads through a separate stateless session opened from the same factory. The returned
        /// entity is not tracked by the template's session, and the stateless session is disposed
        /// before the result is returned.
        /// </summary>
        public T StatelessGet(object id)
        {
            return HibernateTemplate.Execute(session =>
                                                 {
                                                     var sessionFactory = session.SessionFactory;
                                                     using (var statelessSession = sessionFactory.OpenStatelessSession())
                                                     {                                                
                                                         return statelessSession.Get<T>(id);
                                                     }
                                                 });
        }

        public T Get(DetachedCriteria criteria)
        {
            // The chained overloads fill in defaults: a null transformer and a maxResults of 0,
            // which means no row limit.
            return Get(criteria, null);
        }

        public T Get(DetachedCriteria criteria, int maxResults)
        {
            return Get(criteria, null, maxResults);
        }

        public T Get(DetachedCriteria criteria, IResultTransformer resultTransformer)
        {
            return Get(criteria, resultTransformer, 0);
        }

        public T Get(DetachedCriteria criteria, IResultTransformer resultTransformer, int maxResults)
        {
            return HibernateTemplate.Execute(session =>
                                                 {
                                                     var criteriaTemp = criteria.GetExecutableCriteria(session);
                                                     if (resultTransformer != null)
                                                         criteriaTemp.SetResultTransformer(resultTransformer);
                                                     if (maxResults != 0)
                                                         criteriaTemp.SetMaxResults(maxResults);
                                                     // UniqueResult throws when more than one row comes
                                                     // back, so a maxResults bound caps the rows it sees.
                                                     return criteriaTemp.UniqueResult<T>();
                                                 });
        }

        public DateTime ObterDataHoraBancoDeDados()
        {
            // Returns the database server's clock through a raw SQL Server query, not the
            // application machine's time.
            return Session.CreateSQLQuery("SELECT GETDATE()").UniqueResult<DateTime>();
        }

        public virtual void Load(T entity, object id)
        {
            // Fills the given entity instance with the state stored under id.
            HibernateTemplate.Load(entity, id);
        }

        public virtual IList<T> LoadAll()
        {
            return HibernateTemplate.LoadAll<T>();
        }

        public IList<TV> List<TV>(DetachedCriteria criteria)
        {
            return HibernateTemplate.Execute(session => criteria.GetExecutableCriteria(session).List<TV>());
        }

        public IList<T> List(DetachedCriteria criteria)
        {
            return List(criteria, null, null);
        }

        public IList<T> List(DetachedCriteria criteria, Dictionary<string, LockMode> locks)
        {
            return List(criteria, null, locks);
        }

        public IList<T> List(DetachedCriteria criteria, IResultTransformer resultTransformer)
        {
            return List(criteria, resultTransformer, null);
        }

        /// <summary>
        /// Each lock entry maps a criteria alias to the LockMode applied to it; a null or empty
        /// dictionary adds no locks.
        /// </summary>
        public IList<T> List(DetachedCriteria criteria, IResultTransformer resultTransformer, Dictionary<string, LockMode> locks)
        {
            return HibernateTemplate.ExecuteFind(session =>
            {
                var criteriaTemp = criteria.GetExecutableCriteria(session);
                if (resultTransformer != null)
                    criteriaTemp.SetResultTransformer(resultTransformer);

                if (locks != null && locks.Count > 0)
                {
                    foreach (var @lock in locks)
                    {
                        criteriaTemp.SetLockMode(@lock.Key, @lock.Value);
                    }
                }

                return criteriaTemp.List<T>();
            });
        }

        public IList<T> List(string property, object key)
        {
            return List<T>(property, key);
        }

        /// <summary>
        /// Builds equality criteria on T but lists them as TEntity, so TEntity must match what the
        /// criteria return.
        /// </summary>
        public IList<TEntity> List<TEntity>(string property, object key)
        {
            var criteria = DetachedCriteria.For<T>();

            // Rewrites property when it has two or more dots, so the restriction can refer to an
            // alias.
            CreateAlias(ref property, criteria);

            criteria.Add(Restrictions.Eq(property, key));

            return List<TEntity>(criteria);
        }

        /// <summary>
        /// Pages with Session directly, not through HibernateTemplate. An entitiesCount of 0 or
        /// less skips clamping. For page 2 of size 10 with 15 rows, the start is 10 and the size
        /// drops to 5.
        /// </summary>
        public IList List(DetachedCriteria criteria, int actualPage, int entitiesPerPage, int entitiesCount)
        {
            int startIndex = (actualPage - 1) * entitiesPerPage;
            if (entitiesCount > 0)
                entitiesPerPage = Math.Max(0, (entitiesCount - startIndex) < entitiesPerPage ? (entitiesCount - startIndex) : entitiesPerPage);
            return criteria.GetExecutableCriteria(Session).SetMaxResults(entitiesPerPage).SetFirstResult(startIndex).List();
        }

        /// <summary>
        /// Turns every segment of a dotted path except the last into a chain of aliases A1, A2 and
        /// so on. For "Cliente.Endereco.Cidade" it aliases Cliente as A1, then A1.Endereco as A2,
        /// leaving "A2.Cidade". Paths with at most one dot are returned unchanged.
        /// </summary>
        private static void CreateAlias(ref string pathField, DetachedCriteria criteria)
        {
            if (pathField.Count(i => i == '.') <= 1) return;
            int index = 0;
            // Holds the alias that the next segment is joined under; it starts as A0 but is only
            // used once index is above zero.
            var pathFibelmeTors = string.Format("A{0}", index);
            var pathParts = pathField.Split('.');
            for (var i = 0; i < pathParts.Length - 1; i++)
            {
                // The first segment is used as written, and each later segment is reached through
                // the previous alias.
                var pathAlias = (index > 0 ? string.Format("{0}.{1}", pathFibelmeTors, pathParts[i]) : pathParts[i]);
                pathFibelmeTors = string.Format("A{0}", index += 1);
                criteria.CreateAlias(pathAlias, pathFibelmeTors);
                // Only the leading part of the path, which is the aliased segment, is replaced.
                pathField = pathFibelmeTors + pathField.Substring(pathAlias.Length);
            }
        }

        public void Update(T entity)
        {
            // Each write is flushed at once, so constraint errors surface inside this call and not
            // at a later flush.
            HibernateTemplate.Update(entity);
            HibernateTemplate.Flush();
        }

        public void SaveOrUpdate(T entity)
        {
            HibernateTemplate.SaveOrUpdate(entity);
            HibernateTemplate.Flush();
        }

        public void Flush()
        {
            HibernateTemplate.Flush();
        }

        public void Delete(T entity)
        {
            HibernateTemplate.Delete(entity);
            HibernateTemplate.Flush();
        }

        protected void Delete(string query)
        {
            // Deletes every object the HQL query string selects, then flushes.
            HibernateTemplate.Delete(query);
            HibernateTemplate.Flush();
        }

        #endregion

        #region IRepositoryGenericoPaginacao<T> Members

        public PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, Order order)
        {
            // These overloads forward to Page<T>, where a null fieldCount means counting distinct
            // Id and a null order adds no ordering.
            return Page<T>(criteria, pageMessage, null, order);
        }

        public PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount)
        {
            return Page<T>(criteria, pageMessage, fieldCount, null);
        }

        public PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount, Order order)
        {
            return Page<T>(criteria, pageMessage, fieldCount, order);
        }

        public PageMessage<TEntity> Page<TEntity>(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount)
        {
            return Page<TEntity>(criteria, pageMessage, fieldCount, null);
        }

        /// <summary>
        /// Always recomputes RowsCount, unlike the two-argument Page, which counts only when
        /// RowsCount is 0.
        /// </summary>
        public PageMessage<TEntity> Page<TEntity>(DetachedCriteria criteria, PageMessage pageMessage, string fieldCount, Order order)
        {
            // The count runs on a deep clone, so the projection it sets never reaches the criteria
            // listed below.
            pageMessage.RowsCount = string.IsNullOrEmpty(fieldCount)
                                        ? Count(ObjectCloner.Clone<DetachedCriteria>(criteria))
                                        : Count(ObjectCloner.Clone<DetachedCriteria>(criteria), fieldCount);

            int startIndex = (pageMessage.ActualPage - 1) * pageMessage.PageSize;

            int pageSize = pageMessage.PageSize;

            // Same clamp as the QueryOver paging: 25 rows on page 3 of size 10 gives a 5-row page.
            if (pageMessage.RowsCount > 0)
                pageSize = Math.Max(0, (pageMessage.RowsCount - startIndex) < pageSize ? (pageMessage.RowsCount - startIndex) : pageSize);

            // Limits and order are set on the caller's criteria and stay on it, so a repeated call
            // adds another order.
            criteria.SetMaxResults(pageSize).SetFirstResult(startIndex);

            if (order != null)
                criteria.AddOrder(order);

            var list = List(criteria);

            // A transform runs only when TEntity is neither T nor a direct subclass of T; the list
            // items are cast to the type each path needs.
            List<TEntity> resultList = typeof(T) != typeof(TEntity) && typeof(TEntity).BaseType != typeof(T)
                                           ? (object) list.Cast<ITransformable>().ToList().TransformList<TEntity>() as List<TEntity>
                                           : list.Cast<TEntity>().ToList();

            // The returned message keeps the incoming StartIndex instead of the computed
            // startIndex.
            return new PageMessage<TEntity>(pageMessage.StartIndex, pageMessage.PageSize, pageMessage.RowsCount, resultList, pageMessage.ActualPage);
        }

        /// <summary>
        /// Pages a raw SQL query. Results come back as mapped entities when TypeTransformer's
        /// direct base is a constructed DomainBaseRepository, and through AliasToBean otherwise.
        /// The separate count query runs only when the message has no count yet.
        /// </summary>
        public PageMessage<TypeTransformer> Page<TypeTransformer>(ISQLQuery sqlQuery, ISQLQuery sqlQueryCount, PageMessage pageMessage)
        {
            var typeTransformer = typeof(TypeTransformer);
            // Only the immediate base type is checked, so a type two levels below
            // DomainBaseRepository is treated as a plain bean.
            var isEntity = typeTransformer.BaseType != null && typeTransformer.BaseType.IsGenericType
                && typeTransformer.BaseType.GetGenericTypeDefinition() != null
                && typeTransformer.BaseType.GetGenericTypeDefinition() == typeof(DomainBaseRepository<,>).GetGenericTypeDefinition();
            if (isEntity)
                sqlQuery.AddEntity(typeTransformer);
            else
                sqlQuery.SetResultTransformer(new AliasToBeanResultTransformer(typeTransformer));

            // For types not added as entities, every public property must have a column of the
            // same name in the SQL; enum properties use TypeUserType for the enum.
            var properties = isEntity ? new PropertyInfo[0] : typeTransformer.GetProperties();
            foreach(var property in properties)
                sqlQuery.AddScalar(
                    property.Name
                    , !property.PropertyType.IsEnum ? NHibernateUtil.GuessType(property.PropertyType) 
                    : NHibernateUtil.GuessType(typeof(TypeUserType<>).MakeGenericType(property.PropertyType)));    

            // Uses StartIndex and PageSize exactly as given; no clamp against the row count is
            // applied here.
            var queryPage = sqlQuery
                            .SetMaxResults(pageMessage.PageSize)
                            .SetFirstResult(pageMessage.StartIndex);

            // A count of 0 is read as unknown, so a query that truly has no rows runs its count on
            // every call.
            if (pageMessage.RowsCount == 0)
                pageMessage.RowsCount = sqlQueryCount.UniqueResult<int>();

            IList listTransformer = queryPage.List<TypeTransformer>() as List<TypeTransformer>;

            return new PageMessage<TypeTransformer>(pageMessage.StartIndex, pageMessage.PageSize, pageMessage.RowsCount, listTransformer as List<TypeTransformer>, pageMessage.ActualPage);
        }

        /// <summary>
        /// Counts distinct Id only when RowsCount is 0, then lists from StartIndex with PageSize
        /// rows and no clamp.
        /// </summary>
        public PageMessage<T> Page(DetachedCriteria criteria, PageMessage pageMessage)
        {
            if (pageMessage.RowsCount == 0)
                pageMessage.RowsCount = Count(ObjectCloner.Clone<DetachedCriteria>(criteria));

            criteria.SetMaxResults(pageMessage.PageSize).SetFirstResult(pageMessage.StartIndex);

            return new PageMessage<T>(pageMessage.StartIndex, pageMessage.PageSize, pageMessage.RowsCount, List<T>(criteria) as List<T>, pageMessage.ActualPage);
        }

        #endregion
    }
}
