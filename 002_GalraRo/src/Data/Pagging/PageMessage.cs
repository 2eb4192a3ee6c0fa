using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraRo.Data.Pagging
{
    /// <summary>
    /// One page of a query: its first row (StartIndex), its size, the number (1-based) of the
    /// page and the total of rows the query has.
    /// </summary>
    public class PageMessage
    {
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int RowsCount { get; set; }
        public int ActualPage { get; set; }

        /// <summary>
        /// Named values the query adds about the whole result (e.g. a total over every row).
        /// </summary>
        [IgnoreDataMember]
        public IDictionary<string, object> Data { get; set; }

        /// <summary>
        /// The named value as T; default(T) when it was never set.
        /// </summary>
        public T GetData<T>(string name)
        {
            object value = null;
            if (Data == null || !Data.TryGetValue(name, out value) || value == null) return default(T);
            return value is T typed ? typed : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }

    /// <summary>
    /// A page and the rows on it.
    /// </summary>
    public class PageMessage<T> : PageMessage
    {
        public PageMessage()
        {
        }

        public PageMessage(int startIndex, int pageSize, int rowsCount, IList<T> entities, int actualPage)
        {
            StartIndex = startIndex;
            PageSize = pageSize;
            RowsCount = rowsCount;
            Entities = entities;
            ActualPage = actualPage;
        }

        public IList<T> Entities { get; set; }

        public bool HasEntities => Entities != null && Entities.Count > 0;
    }
}
