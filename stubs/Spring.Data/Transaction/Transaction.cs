// Stand-in for Spring.NET's Spring.Transaction namespace: propagation, the transaction definition and
// the platform transaction manager contract that TransactionInterceptor drives.
using System;
using System.Data;

namespace Spring.Transaction
{
    public enum TransactionPropagation
    {
        Required,
        Supports,
        Mandatory,
        RequiresNew,
        NotSupported,
        Never,
        Nested
    }

    public interface ITransactionDefinition
    {
        TransactionPropagation PropagationBehavior { get; }
        IsolationLevel TransactionIsolationLevel { get; }
        bool ReadOnly { get; }
    }

    /// <summary>What GetTransaction hands out and Commit/Rollback take back.</summary>
    public interface ITransactionStatus
    {
        bool IsNewTransaction { get; }
        void SetRollbackOnly();
    }

    public interface IPlatformTransactionManager
    {
        ITransactionStatus GetTransaction(ITransactionDefinition definition);
        void Commit(ITransactionStatus status);
        void Rollback(ITransactionStatus status);
    }

    public class TransactionException : Exception
    {
        public TransactionException(string message) : base(message)
        {
        }
    }
}
