/*
 * Fetches the TipoDeposito whose Codigo is the first character of a deposit code, returning null
 * for null or empty input and loading it read-only unless somenteLeitura is false.
 */
using System;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data.NHibernate;
using System.Data;

namespace GalraRo.Empresa.Repositorios
{
    public class TipoDepositoRepository : RepositoryBase<Deposito>, ITipoDepositoRepository
    {
        [global::Spring.Transaction.Interceptor.TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public TipoDeposito ObterPorDeposito(string codigoDeposito, bool somenteLeitura = true)
        {
            if (String.IsNullOrEmpty(codigoDeposito))
                return null;

            // Deposit "B01" matches type code "B".
            var query = Session.QueryOver<TipoDeposito>()
                .Where(q => q.Codigo == codigoDeposito.Substring(0, 1));
            if (somenteLeitura)
                query.ReadOnly();
            return query.SingleOrDefault();
        }
    }
}
