/*
 * Repository for LogAntecipacao entries tied to an account payable. It reads the entries of one
 * OidContaAPagar. It writes new entries through two GravarLog overloads. The longer overload
 * carries company, supplier, discount and own-capital data. The shorter one stamps
 * DataProcessamento instead.
 */
using System.Collections.Generic;
using System.Data;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;
using Spring.Transaction.Interceptor;

namespace GalraRo.Integracao.Repositorios
{
	public class LogAntecipacaoRepository : RepositoryBase<LogAntecipacao>, ILogAntecipacaoRepository
	{
	    public IList<LogAntecipacao> ObterPorContaPagar(int oidContaPagar, bool somenteLeitura = true)
	    {
	        LogAntecipacao logAlias = null;

	        var consulta = Session.QueryOver(() => logAlias)
	            .Where(() => logAlias.OidContaAPagar == oidContaPagar);

	        // With somenteLeitura true the loaded logs are not dirty-checked, so editing them
	        // changes nothing in the database.
	        if (somenteLeitura) consulta.ReadOnly();

	        return consulta.List();
	    }

	    [Transaction(IsolationLevel.ReadUncommitted)]
	    public void GravarLog(int oidContaPagar, string historico, int? oidEmpresa = null, int? oidFornecedor = null,
	        int? oidFornecedorAntecipacao = null, bool? CapitalProprio = null, decimal? descontoAntecipacao = null)
	    {
	        // CapitalProprio maps to a byte column: true becomes 1, false becomes 0, and null
	        // stays null.
	        byte? capital = null;
	        if (CapitalProprio.HasValue)
	            capital = (byte?)(CapitalProprio.Value ? 1 : 0);

	        var log = new LogAntecipacao
	        {
	            OidEmpresa = oidEmpresa,
	            OidFornecedor = oidFornecedor,
	            OidContaAPagar = oidContaPagar,
                OidFornecedorAntecipacao = oidFornecedorAntecipacao,
                DescontoAntecipacao = descontoAntecipacao,
                CapitalProprio = capital,
	            Historico = historico.Left(254)
	        };

	        // Flush right after SaveOrUpdate sends the new log entry within this call instead of
	        // waiting for the transaction to end.
	        log.SaveOrUpdate();
	        log.Flush();
	    }

        /// <summary>
        /// Unlike the longer overload, this one sets DataProcessamento from
        /// ObterDataHoraBancoDeDados and leaves company, supplier and discount fields unset.
        /// </summary>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void GravarLog(int oidContaPagar, string historico)
        {
            var log = new LogAntecipacao
            {
                OidContaAPagar = oidContaPagar,
                DataProcessamento = ObterDataHoraBancoDeDados(),
                Historico = historico.Left(254)
            };

            log.SaveOrUpdate();
            log.Flush();
        }
    }
}
