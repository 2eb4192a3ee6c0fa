using GalraRo.Data.Pagging;
using NHibernate;

namespace GalraRo.Data.NHibernate.Queries
{
    /// <summary>
    /// A paged query over T: Query starts at the root entity under the alias Alias; a subclass adds
    /// its restrictions, order and projections and runs the page.
    /// </summary>
    public abstract class PageQueryBase<T> where T : class
    {
        protected PageQueryBase(ISession session)
        {
            Session = session;
            Query = session.QueryOver(() => Alias);
        }

        protected ISession Session { get; }

        protected IQueryOver<T, T> Query { get; set; }

        protected T Alias { get; set; }

        public abstract PageMessage<T> Page();

        protected abstract void AddWhere();

        protected abstract void AddOrder();

        protected abstract void AddProjections();
    }
}
