/*
 * Checks an outgoing invoice number by counting its items whose product has ORDEMSERVICO = 1. It
 * runs raw SQL with NOLOCK hints inside a read-uncommitted transaction.
 */
using System.Data;
using GalraRo.Data;
using GalraRo.Entidades.Produto;
using GalraRo.Entidades.Transporte;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using Spring.Transaction.Interceptor;

namespace GalraRo.Transporte.Repositorios
{
    public class ExpedicaoRepository : RepositoryBase<Expedicao>, IExpedicaoRepository
    {
        [Transaction(System.Data.IsolationLevel.ReadUncommitted)]
        public bool VerificarParaExclusaoRegistroEntregaVtexCook(int numOrdemNotaSaida)
        {
            var sql = @"SELECT COUNT(1) quant
                FROM ITNFSAICAD IT  (NOLOCK)
	                JOIN PRODUTOCAD PR (NOLOCK) ON IT.CODPRO = PR.CODPRO
	                JOIN NFSAIDACAD NF (NOLOCK) ON NF.NUMORD = IT.NUMORD
                WHERE NF.NUMORD > 0 AND NF.NUMORD <> 7 
                    AND PR.ORDEMSERVICO = 1
	                AND NF.NUMORD = :numOrdemNotaSaida";

            var quant = Session.CreateSQLQuery(sql)
                    .SetInt64("numOrdemNotaSaida", numOrdemNotaSaida)
                    .UniqueResult<int>();

            // True only when the count is zero. Two matching items give quant 2 and false. An
            // invoice with no such items gives true, and so does number 7, which the WHERE clause
            // excludes.
            return quant == 0;
        }
    }
}
