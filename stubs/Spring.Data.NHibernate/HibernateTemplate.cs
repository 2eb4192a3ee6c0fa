// Stand-in for Spring.NET's HibernateTemplate (Spring.Data.NHibernate and .Generic) and
// HibernateDaoSupport (.Support and .Generic.Support): run NHibernate work on the session of the
// thread's transaction, or else on a new session that is flushed and closed afterwards.
using System;
using System.Collections.Generic;
using NHibernate;
using Spring.Transaction.Support;

namespace Spring.Data.NHibernate
{
    public delegate object HibernateDelegate(ISession session);

    public class HibernateTemplate
    {
        public HibernateTemplate(ISessionFactory sessionFactory)
        {
            SessionFactory = sessionFactory;
        }

        public ISessionFactory SessionFactory { get; }

        public object Execute(HibernateDelegate action) => Execute(SessionFactory, s => action(s));

        /// <summary>
        /// NHibernate exceptions from the action pass through unchanged, unlike Spring.NET's
        /// template, which converts them into Spring data access exceptions.
        /// </summary>
        internal static T Execute<T>(ISessionFactory sessionFactory, Func<ISession, T> action)
        {
            var holder = TransactionSynchronizationManager.GetResource(sessionFactory) as SessionHolder;
            if (holder != null)
                return action(holder.Session);
            using (var session = sessionFactory.OpenSession())
            {
                var result = action(session);
                session.Flush();
                return result;
            }
        }
    }
}

namespace Spring.Data.NHibernate.Generic
{
    public delegate T HibernateDelegate<T>(ISession session);

    public delegate IList<T> FindHibernateDelegate<T>(ISession session);

    public class HibernateTemplate
    {
        public HibernateTemplate(ISessionFactory sessionFactory)
        {
            SessionFactory = sessionFactory;
        }

        public ISessionFactory SessionFactory { get; }

        public T Execute<T>(HibernateDelegate<T> action) => NHibernate.HibernateTemplate.Execute(SessionFactory, s => action(s));

        public IList<T> ExecuteFind<T>(FindHibernateDelegate<T> action) => NHibernate.HibernateTemplate.Execute(SessionFactory, s => action(s));

        public void Load(object entity, object id) => Execute(s => { s.Load(entity, id); return 0; });

        public IList<T> LoadAll<T>() => ExecuteFind(s => s.CreateCriteria(typeof(T)).List<T>());

        public void Update(object entity) => Execute(s => { s.Update(entity); return 0; });

        public void SaveOrUpdate(object entity) => Execute(s => { s.SaveOrUpdate(entity); return 0; });

        public void Delete(object entity) => Execute(s => { s.Delete(entity); return 0; });

        /// <summary>Deletes every object the HQL query returns.</summary>
        public int Delete(string queryString) => Execute(s => s.Delete(queryString));

        public void Flush() => Execute(s => { s.Flush(); return 0; });
    }
}

namespace Spring.Data.NHibernate.Support
{
    public abstract class HibernateDaoSupport
    {
        public ISessionFactory SessionFactory { get; set; }

        public NHibernate.HibernateTemplate HibernateTemplate => new NHibernate.HibernateTemplate(SessionFactory);

        /// <summary>The session of the thread's transaction; outside one, a new session the caller owns.</summary>
        protected ISession Session => SessionFactoryUtils.GetSession(SessionFactory);
    }
}

namespace Spring.Data.NHibernate.Generic.Support
{
    public abstract class HibernateDaoSupport : NHibernate.Support.HibernateDaoSupport
    {
        public new Generic.HibernateTemplate HibernateTemplate => new Generic.HibernateTemplate(SessionFactory);
    }
}
