// Stand-in for Spring.NET's Spring.Transaction.Interceptor.TransactionAttribute: marks a method to run
// in a transaction with the given propagation, isolation level and read-only flag.
using System;
using System.Data;

namespace Spring.Transaction.Interceptor
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public class TransactionAttribute : Attribute, ITransactionDefinition
    {
        public TransactionAttribute()
        {
        }

        public TransactionAttribute(IsolationLevel isolationLevel)
        {
            IsolationLevel = isolationLevel;
        }

        public TransactionAttribute(TransactionPropagation transactionPropagation)
        {
            TransactionPropagation = transactionPropagation;
        }

        public TransactionPropagation TransactionPropagation { get; set; } = TransactionPropagation.Required;

        public IsolationLevel IsolationLevel { get; set; } = IsolationLevel.Unspecified;

        /// <summary>
        /// Spring.NET's attribute also offers Timeout, RollbackFor and NoRollbackFor; none of them
        /// exist here.
        /// </summary>
        public bool ReadOnly { get; set; }

        TransactionPropagation ITransactionDefinition.PropagationBehavior => TransactionPropagation;

        IsolationLevel ITransactionDefinition.TransactionIsolationLevel => IsolationLevel;
    }
}
