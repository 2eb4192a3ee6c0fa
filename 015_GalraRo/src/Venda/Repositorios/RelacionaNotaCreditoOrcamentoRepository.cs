/*
 * Returns the largest DESCMAXIMO stored for an order number among the rows tied to cashier entries
 * of document 8023, or 0 when there are none. The query is raw SQL inside a read-only,
 * read-uncommitted transaction.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Transform;
using Spring.Transaction.Interceptor;
using System.Data;
using GalraRo.Security;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Entidades.Financeiro;
using NHibernate.Criterion;
using GalraRo.Comum;
using NHibernate.SqlCommand;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Venda.Repositorios
{
    public class RelacionaNotaCreditoOrcamentoRepository : RepositoryBase<RelacionaNotaCreditoOrcamento>, IRelacionaNotaCreditoOrcamentoRepository
    {
        [Transaction(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public decimal ObterPercentualDescontoMaximoDoPedido(int numeroPedido)
        {
            decimal descMax = default(decimal);
            // Order numbers of zero or below, and 7, skip the query and return 0.
            if (numeroPedido > 0 && numeroPedido != 7)
            {
                // isnull turns the no-row case into 0, so UniqueResult<decimal> always receives a
                // number, and NOLOCK reads rows without waiting on locks.
                var sqlQuery = Session.CreateSQLQuery(@"SELECT isnull(MAX(R.DESCMAXIMO),0) DESCMAXIMO 
                    FROM RelacionaNotaCreditoOrcamento R (NOLOCK)
                        JOIN LANCHECCXA L (NOLOCK) ON L.numped = R.NumPed
                    WHERE L.documen = 8023 
                        AND L.NumPed = :numeroPedido");

                // The int order number is bound as Int64.
                sqlQuery.SetInt64("numeroPedido", numeroPedido);

                descMax = sqlQuery.UniqueResult<decimal>();
            }
            return descMax;
        }
    }
}
