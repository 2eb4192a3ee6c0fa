/*
 * Hands out sequential order numbers kept in the NUMORD column of PARAMETCAD. Each number comes
 * from one increment-and-read SQL batch.
 */
using NH = NHibernate;
using NHibernate.Linq;
using NHibernate.Criterion;

using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Domain.Orcamento.Entities.Comum;

using GalraRo.Spring.Data.NHibernate;

using Spring.Transaction;
using Spring.Transaction.Interceptor;
using GalraRo.Comum;

using GalraRo.Core.Exceptions;
using NHibernate.Transform;

using System.Linq;

namespace GalraRo.Dominio.Repositorios
{
    public class ParametCadRepository : RepositoryBase<ParametCad>, IParametCadRepository
    {


        [Transaction(TransactionPropagation.RequiresNew)]
        public int ObterNovoNumeroOrdem()
        {
            int result = 0;
            var query = Session.CreateSQLQuery("Update PARAMETCAD set NUMORD=NUMORD+1; Select NUMORD from PARAMETCAD");
            result = query.UniqueResult<int>();

            return result;

        }
    }
}
