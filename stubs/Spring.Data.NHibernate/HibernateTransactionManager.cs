// Stand-in for Spring.NET's Spring.Data.NHibernate.HibernateTransactionManager, SessionHolder and
// SessionFactoryUtils: one NHibernate session and ITransaction per transaction, bound to the thread
// under the session factory, honouring propagation, isolation level and read-only (no flush).
using System.Data;
using NHibernate;
using Spring.Transaction;
using Spring.Transaction.Support;
using TransactionException = Spring.Transaction.TransactionException;

namespace Spring.Data.NHibernate
{
    public class SessionHolder
    {
        public SessionHolder(ISession session, ITransaction transaction)
        {
            Session = session;
            Transaction = transaction;
        }

        public ISession Session { get; }
        public ITransaction Transaction { get; }
        public bool RollbackOnly { get; set; }
    }

    public static class SessionFactoryUtils
    {
        /// <summary>The session of the thread's transaction, or a new session the caller owns.</summary>
        public static ISession GetSession(ISessionFactory sessionFactory) =>
            (TransactionSynchronizationManager.GetResource(sessionFactory) as SessionHolder)?.Session
            ?? sessionFactory.OpenSession();
    }

    public class HibernateTransactionManager : IPlatformTransactionManager
    {
        public ISessionFactory SessionFactory { get; set; }

        private class Status : ITransactionStatus
        {
            public SessionHolder Holder;
            public SessionHolder Suspended;
            public bool IsNewTransaction { get; set; }
            public bool LocalRollbackOnly;

            public void SetRollbackOnly()
            {
                LocalRollbackOnly = true;
            }
        }

        public ITransactionStatus GetTransaction(ITransactionDefinition definition)
        {
            var existing = TransactionSynchronizationManager.GetResource(SessionFactory) as SessionHolder;
            switch (definition.PropagationBehavior)
            {
                case TransactionPropagation.Mandatory when existing == null:
                    throw new TransactionException("No existing transaction found for transaction marked with propagation 'mandatory'");
                case TransactionPropagation.Never when existing != null:
                    throw new TransactionException("Existing transaction found for transaction marked with propagation 'never'");
                case TransactionPropagation.Never:
                case TransactionPropagation.Supports:
                case TransactionPropagation.Mandatory:
                    return new Status { Holder = existing };
                case TransactionPropagation.NotSupported:
                    return new Status { Suspended = Suspend(existing) };
                case TransactionPropagation.RequiresNew:
                    return Begin(definition, Suspend(existing));
                default: // Required, Nested
                    return existing != null ? new Status { Holder = existing } : Begin(definition, null);
            }
        }

        private SessionHolder Suspend(SessionHolder existing)
        {
            if (existing != null)
                TransactionSynchronizationManager.UnbindResource(SessionFactory);
            return existing;
        }

        private Status Begin(ITransactionDefinition definition, SessionHolder suspended)
        {
            var session = SessionFactory.OpenSession();
            if (definition.ReadOnly)
                session.FlushMode = FlushMode.Manual;
            var transaction = definition.TransactionIsolationLevel == IsolationLevel.Unspecified
                ? session.BeginTransaction()
                : session.BeginTransaction(definition.TransactionIsolationLevel);
            var holder = new SessionHolder(session, transaction);
            TransactionSynchronizationManager.BindResource(SessionFactory, holder);
            return new Status { Holder = holder, Suspended = suspended, IsNewTransaction = true };
        }

        public void Commit(ITransactionStatus status)
        {
            var s = (Status)status;
            if (s.LocalRollbackOnly)
            {
                Rollback(status);
                return;
            }
            if (s.IsNewTransaction && s.Holder.RollbackOnly)
            {
                Rollback(status);
                // Spring.NET throws UnexpectedRollbackException in this case; this stub throws a
                // plain TransactionException, so code that catches the specific type will not see
                // it.
                throw new TransactionException("Transaction rolled back because it has been marked as rollback-only");
            }
            Complete(s, t => t.Commit());
        }

        public void Rollback(ITransactionStatus status)
        {
            var s = (Status)status;
            if (!s.IsNewTransaction && s.Holder != null)
                s.Holder.RollbackOnly = true;
            Complete(s, t => t.Rollback());
        }

        private void Complete(Status s, System.Action<ITransaction> end)
        {
            try
            {
                if (s.IsNewTransaction)
                    end(s.Holder.Transaction);
            }
            finally
            {
                if (s.IsNewTransaction)
                {
                    TransactionSynchronizationManager.UnbindResource(SessionFactory);
                    s.Holder.Session.Dispose();
                }
                if (s.Suspended != null)
                    TransactionSynchronizationManager.BindResource(SessionFactory, s.Suspended);
            }
        }
    }
}
