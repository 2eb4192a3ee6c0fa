/*
 * Looks up one EstoqueIntegracao row by branch id, deposit code and product code through an
 * NHibernate QueryOver on the repository's session, and returns it or null.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Integracao;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao;
using GalraRo.Repositorios;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using NHibernate.Linq;
using System.Linq;
using System.Transactions;

namespace GalraRo.Integracao.Repositorios
{
    public class EstoqueIntegracaoRepository : RepositoryBase<EstoqueIntegracao>, IEstoqueIntegracaoRepository
    {
        public EstoqueIntegracao Obter(int oidFilial, string codigoDeposito, string codigoProduto)
        {
            EstoqueIntegracao estoqueIntegracao = null;

            // Take(1) caps the query at one row before SingleOrDefault, so if several rows match
            // the three values, one of them is returned (no order is set) rather than an exception
            // being thrown.
            return Session.QueryOver<EstoqueIntegracao>(() => estoqueIntegracao)
                          .Where(() => estoqueIntegracao.OidFilial == oidFilial &&
                                       estoqueIntegracao.CodigoDeposito == codigoDeposito &&
                                       estoqueIntegracao.CodigoProduto == codigoProduto)
                          .Take(1)
                          .SingleOrDefault();
                         
        }
    }
}
