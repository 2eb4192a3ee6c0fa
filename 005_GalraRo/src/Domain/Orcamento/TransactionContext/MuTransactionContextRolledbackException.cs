/*
 * Thrown when a nested transaction begins after an earlier rollback.
 */
using System;

namespace GalraRo.Domain.Orcamento.TransactionContext
{
    public class MuTransactionContextRolledbackException
        : Exception
    {
    }
}
