/*
 * Reads Deposito data through the NHibernate session: a code-ordered list that leaves out codes
 * starting with A, a page of all deposits, an existence check, a reservation check and a single
 * fetch by code. The reservation check treats the first character of a deposit code as its type
 * code in TipoDepCad. The raw SQL uses NOLOCK hints and several methods run under ReadUncommitted,
 * so they can see rows from uncommitted transactions.
 */
using System;
using System.Collections.Generic;
using GalraRo.Entidades.Empresa;
using GalraRo.Repositorios.Empresa;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using GalraRo.Comum.Contratos;
using Spring.Transaction.Interceptor;
using System.Data;
using NHibernate.Criterion;
using GalraRo.Data.Pagging;

namespace GalraRo.Empresa.Repositorios
{
    public class DepositoRepository : RepositoryBase<Deposito>, IDepositoRepository
    {
        /// <summary>
        /// Método que retorna a lista de depósitos para outras saídas (Produtos e Serviços)
        /// </summary>
        /// <returns>Lista de Depósitos</returns>
        public IList<Deposito> ListarDepositosOutrasSaidas()
        {
            Deposito depositoAlias = null;
            // The negated case-insensitive prefix match drops any code starting with "A" or "a":
            // "A01" is excluded, "B01" is kept.
            return Session.QueryOver(() => depositoAlias)
                .WhereRestrictionOn(() => depositoAlias.Codigo).Not.IsInsensitiveLike("A", MatchMode.Start)
                .OrderBy(() => depositoAlias.Codigo)
                .Asc
                .List();
        }

        /// <summary>
        /// Listar Depósitos
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        public PageMessage<Deposito> Listar(PesquisaPadraoWMSContract filtros)
        {
            // Only NumeroPagina and TamanhoPagina are read from filtros; the query has no
            // restriction, so the page is cut from all deposits.
            var query = base.Session.QueryOver<Deposito>();
            
            return query.Page(
                 new PageMessage { ActualPage = filtros.NumeroPagina, PageSize = filtros.TamanhoPagina }
                 );
        }

        /// <summary>
        /// Valida se depósito existe na filial
        /// </summary>
        /// <param name="codigoDeposito"></param>
        /// <returns></returns>
        public bool ValidarDepositoExiste(string codigoDeposito)
        {
            var sql =
                "SELECT 1 FROM DEPFECHCAD D (NOLOCK) WHERE D.DEPOSITO = :codigoDeposito";
            // Each matching DEPFECHCAD row yields 1, so the method answers true when a row with
            // this DEPOSITO value is found.
            return Session.CreateSQLQuery(sql)
                            .SetString("codigoDeposito", codigoDeposito)
                            .UniqueResult<int>() == 1;
        }

        [TransactionAttribute(IsolationLevel.ReadUncommitted, ReadOnly = true)]
        public bool VerificarDepositoFazReserva(string codigoDeposito)
        {
            // Only the first character is sent as CodTipo: "B01" looks up type "B"; an empty code
            // makes Substring throw.
            var podeReservar = Session.CreateSQLQuery("SELECT AtualRes FROM TipoDepCad (NOLOCK) WHERE CodTipo = :codTipo")
                                         .SetString("codTipo", codigoDeposito.Substring(0, 1))
                                         .UniqueResult<string>();
            // ToUpper makes the flag case-insensitive, so "s" and "S" both mean the deposit
            // reserves.
            return podeReservar.ToUpper() == "S";
        }

        /// <summary>
        /// Obtém o depósito por id
        /// </summary>
        /// <param name="codigoDeposito">Código do depósito</param>
        /// <param name="somenteLeitura">Determina se somente leitura ou não</param>
        /// <returns>Um depósito</returns>
        [global::Spring.Transaction.Interceptor.TransactionAttribute(IsolationLevel.ReadUncommitted)]
        public Deposito Obter(string codigoDeposito, bool somenteLeitura = true)
        {
            // Null or empty codes return null without touching the database.
            if (String.IsNullOrEmpty(codigoDeposito))
                return null;

            var query = Session.QueryOver<Deposito>()
                .Where(q => q.Codigo == codigoDeposito);
            // When read-only, the loaded deposit is not dirty-checked, so changes to it are not
            // flushed.
            if (somenteLeitura)
                query.ReadOnly();
            return query.SingleOrDefault();
        }
    }
}
