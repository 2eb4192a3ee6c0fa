using System.Collections.Immutable;
using NHibernate;

namespace GalraRo.Domain.Orcamento.TransactionContext
{
    /// <summary>
    /// Nests transactions by depth: only the outermost begin opens a session transaction and only
    /// the outermost commit commits it.
    /// </summary>
    public class MuTransactionContext
        : IMuTransactionContext
    {
        private ImmutableStack<int> _stack;

        private ISession _session;

        private bool _rolledback;

        private ITransaction _transaction;

        public void BeginTransaction(ISession session)
        {
            _session = session;

            // Created lazily so the first begin starts from an empty stack.
            _stack = _stack == null ?
                ImmutableStack<int>.Empty : _stack;

            var count = _stack.IsEmpty ?
                0 : _stack.Peek();

            // The rolled-back flag survives only within one outer transaction; a fresh one at
            // depth zero clears it.
            _rolledback = count == 0 ? // If is a new transaction, then set rolledback to false
                false : _rolledback;

            if( _rolledback == true )
            {
                throw new MuTransactionContextRolledbackException();
            }

            _transaction = count == 0 ? // If is a new transaction, then create one.
                session.BeginTransaction() : _transaction;

            // The stack top holds the current depth, e.g. 1, 2, 3 for three nested begins.
            _stack = _stack.Push( count + 1 );
        }

        public void Commit()
        {
            // Each commit pops one level; with no matching begin, Pop on an empty stack throws.
            _stack = _stack.Pop();

            var count = _stack.IsEmpty ?
                0 : _stack.Peek();

            // Inner commits do nothing; the work is committed only when depth returns to zero.
            if( count == 0 )
            {
                _transaction.Commit();
            }
        }

        public void Rollback()
        {
            // Each rollback pops one level, like commit; the session transaction is rolled back
            // once, and later inner begins then throw until depth reaches zero.
            _stack = _stack.Pop();

            if( _rolledback == false )
            {
                _transaction.Rollback();
                _rolledback = true;
            }
        }
    }
}
