/*
 * Writes and reads LogOperCad entries keyed by order number (NumOrd). GravarLogOperCad builds one
 * entry from its arguments, stamps it and persists it at once. ObterPorNumeroOrdem returns every
 * entry for an order, read-only by default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class LogOperCadRepository : RepositoryBase<LogOperCad>, ILogOperCadRepository
    {
        /// <summary>
        /// Spring runs this method inside a transaction at ReadUncommitted isolation.
        /// </summary>
        [global::Spring.Transaction.Interceptor.Transaction(global::System.Data.IsolationLevel.ReadUncommitted)]
        public void GravarLogOperCad(string arquivo, int numord, string codigoOperacao, int OidCliente, string codigoProduto, string CodigoFilial, string referencia, string sistema, string opcao)
        {
            // OidCliente is stored in CodClie, and Data is local server time from DateTime.Now,
            // not UTC.
            var logOperCad = new LogOperCad()
            {
                Arquivo = arquivo,
                NumOrd = numord,
                CodOpera = codigoOperacao,
                Referencia = referencia,
                CodClie = OidCliente,
                CodPro = codigoProduto,
                Filial = CodigoFilial,
                Sist = sistema,
                Data = DateTime.Now,
                Opcao = opcao
            };

            // SaveOrUpdate and then Flush are the entity's own methods, called in this order.
            logOperCad.SaveOrUpdate();
            logOperCad.Flush();
        }

        public IList<LogOperCad> ObterPorNumeroOrdem(int numeroOrdem, bool somenteLeitura = true)
        {
            LogOperCad logOperCadAlias = null;

            var logOperCad = Session.QueryOver(() => logOperCadAlias)
                .Where(() => logOperCadAlias.NumOrd == numeroOrdem);

            // NHibernate does not dirty-check read-only entities, so edits to them are not saved;
            // pass false to get entities that can be changed and persisted.
            if (somenteLeitura)
                logOperCad.ReadOnly();

            var retorno = logOperCad.List();

            return retorno;
        }
    }
}
