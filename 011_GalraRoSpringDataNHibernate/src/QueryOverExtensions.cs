/*
 * Adds paging to QueryOver queries. A clone of the query with its orderings cleared supplies the
 * total row count, either through RowCount or through a caller projection read as one int. The
 * original query is then limited to one page and listed. The count is written back into the passed
 * PageMessage before a new PageMessage wraps the results. The two overloads differ only in listing
 * root entities or projecting into T.
 */
using System;
using System.Collections.Generic;
using GalraRo.Data.Pagging;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Criterion.Lambda;

namespace GalraRo.Spring.Data.NHibernate
{
    public static class QueryOverExtensions
    {
        public static PageMessage<TEntity> Page<TEntity>(this IQueryOver<TEntity, TEntity> query
                                                       , PageMessage pageMessage
                                                       , Func<QueryOverProjectionBuilder<TEntity>, QueryOverProjectionBuilder<TEntity>> uniqueProjections = null)
        {
            // Counting on a clone leaves the caller's query untouched, and clearing orders keeps
            // ORDER BY out of the count statement.
            var queryRepo = (IQueryOver<TEntity, TEntity>)query.Clone().ClearOrders();

            // A projection lets the caller count something other than rows, such as distinct ids;
            // it must yield one integer value.
            pageMessage.RowsCount = uniqueProjections != null
                                        ? queryRepo.SelectList(uniqueProjections).SingleOrDefault<int>()
                                        : queryRepo.RowCount();

            // ActualPage is 1-based: page 3 of size 10 starts at row 20.
            int startIndex = (pageMessage.ActualPage - 1) * pageMessage.PageSize;

            int pageSize = pageMessage.PageSize;

            // With RowsCount 25, page 3 and size 10, the last page shrinks to 25 - 20 = 5 rows;
            // with RowsCount 15 it clamps to 0. A count of 0 leaves the size unchanged.
            if (pageMessage.RowsCount > 0)
                pageSize = Math.Max(0, (pageMessage.RowsCount - startIndex) < pageSize ? (pageMessage.RowsCount - startIndex) : pageSize);

            // Take and Skip are applied to the caller's query, which keeps these limits after the
            // method returns.
            query.Take(pageSize).Skip(startIndex);

            IList<TEntity> list = query.List();

            // The returned message carries the incoming StartIndex, not the startIndex computed
            // above.
            return new PageMessage<TEntity>(pageMessage.StartIndex, pageMessage.PageSize, pageMessage.RowsCount, list, pageMessage.ActualPage);
        }

        /// <summary>
        /// Same steps as the entity overload, but the results are listed as T, which the query's
        /// projection must produce.
        /// </summary>
        public static PageMessage<T> Page<T, TEntity>(this IQueryOver<TEntity, TEntity> query
                                                    , PageMessage pageMessage
                                                    , Func<QueryOverProjectionBuilder<TEntity>, QueryOverProjectionBuilder<TEntity>> uniqueProjections = null)
        {
            var queryRepo = (IQueryOver<TEntity, TEntity>)query.Clone().ClearOrders();

            pageMessage.RowsCount = uniqueProjections != null
                                        ? queryRepo.SelectList(uniqueProjections).SingleOrDefault<int>()
                                        : queryRepo.RowCount();

            int startIndex = (pageMessage.ActualPage - 1) * pageMessage.PageSize;

            int pageSize = pageMessage.PageSize;

            if (pageMessage.RowsCount > 0)
                pageSize = Math.Max(0, (pageMessage.RowsCount - startIndex) < pageSize ? (pageMessage.RowsCount - startIndex) : pageSize);

            query.Take(pageSize).Skip(startIndex);

            IList<T> list = query.List<T>();

            return new PageMessage<T>(pageMessage.StartIndex, pageMessage.PageSize, pageMessage.RowsCount, list, pageMessage.ActualPage);
        }
    }
}
