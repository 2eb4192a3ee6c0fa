/*
 * Offers a non-generic counterpart for counting and paging with DetachedCriteria. Counting works
 * on a clone and counts distinct values of a property named "_codigo". Paging returns an empty
 * list without querying when the start is past the known total. Otherwise it trims the last page
 * and removes duplicate root entities from the results.
 */
using System.Collections;
using GalraRo.Core;
using GalraRo.Data;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Spring.Data.NHibernate;
using Spring.Data.NHibernate.Support;

namespace GalraRo.Spring.Data.NHibernate
{
    public class RepositoryBaseNonGeneric : HibernateDaoSupport
    {
        #region IRepositoryBase<T> Members

        public virtual int Count(DetachedCriteria criteria)
        {
            var criteriaContar = ObjectCloner.Clone<DetachedCriteria>(criteria);

            // The non-generic template returns an object, so the count is null-checked and parsed
            // from its text; a null or unparsable value yields 0.
            var retorno = HibernateTemplate.Execute(session => criteriaContar.GetExecutableCriteria(session).SetProjection(Projections.CountDistinct("_codigo")).UniqueResult<int>());
            int ret = 0;
            if (retorno != null)
                int.TryParse(retorno.ToString(), out ret);
            return ret;
        }

        public virtual IList List(DetachedCriteria criteria, int actualPage, int entitiesPerPage, int entitiesCount)
        {
            int startIndex = (actualPage - 1) * entitiesPerPage;
            // With 20 rows, page 3 and size 10, the start is 20, so an empty list comes back and
            // no query runs.
            if (entitiesCount > 0 && entitiesCount <= startIndex)
                return new ArrayList();
            if (entitiesCount > 0)
                entitiesPerPage = (entitiesCount - startIndex) < entitiesPerPage ? (entitiesCount - startIndex) : entitiesPerPage;
            // Duplicate roots are removed in memory after the limited rows return, so joins that
            // repeat a root can leave a page with fewer items than requested.
            return criteria.GetExecutableCriteria(Session).SetMaxResults(entitiesPerPage).SetFirstResult(startIndex).SetResultTransformer(new DistinctRootEntityResultTransformer()).List();
        }

        #endregion

    }
}
