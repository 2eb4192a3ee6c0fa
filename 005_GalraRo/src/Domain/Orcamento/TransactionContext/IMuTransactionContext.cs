/*
 * Declares a transaction context started on an NHibernate session, then committed or rolled back.
 */
using NHibernate;

namespace GalraRo.Domain.Orcamento.TransactionContext
{
    public interface IMuTransactionContext
    {
        void BeginTransaction(ISession session);
        void Commit();
        void Rollback();

    }
}
