using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;

using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;
using System.Data;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra.Conferencia
{
    public class ConferePedidoItemLoteRepository : RepositoryBase<ConferePedidoItemLote>, IConferePedidoItemLoteRepository
    {
        /// <summary>
        /// Obter mediante a chaves primarias do repositorio
        /// </summary>
        /// <param name="numeroLista">codigo da lista</param>
        /// <param name="numeroOrdemNota">numero da nota</param>
        /// <param name="codigoProduto">codigo do produto</param>
        /// <param name="numeroPedidoCompra">numero do pedido de compra</param>
        /// <param name="codigoLote">codigo do lote</param>
        /// <returns></returns>
        public ConferePedidoItemLote Obter(int numeroLista, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra, string codigoLote)
        {
            // The second check already covers null and empty, so a blank or whitespace-only lot is
            // refused.
            if(string.IsNullOrEmpty(codigoLote) || string.IsNullOrWhiteSpace(codigoLote))
                throw new DomainLayerException("ConferePedidoItemLote - Numero do lote não foi informado");

            var conferePedidoItemLote = Session.QueryOver<ConferePedidoItemLote>()
                .Where(x => x.NumeroLista == numeroLista)
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.CodigoProduto == codigoProduto)
                .Where(x => x.Lote == codigoLote)
                .Where(x => x.NumeroPedido == 0 ||  x.NumeroPedido == numeroPedidoCompra)
                .SingleOrDefault();
            return conferePedidoItemLote;
        }

        public System.Collections.Generic.IList<ConferePedidoItemLote> ObterPorNota(int numeroOrdemNota)
        {
            // Returns every lot row of the note across all lists; an empty list when there are
            // none.
            var items = Session.QueryOver<ConferePedidoItemLote>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota) 
                .List();
            return items;
        }

        /// <summary>
        /// Obtem todos os lotes por nota e codigo do produto (lote é opcional)        
        /// </summary>
        /// <param name="numeroOrdemNota"></param>
        /// <param name="codigoProduto"></param>
        /// <param name="codigoLote"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<ConferePedidoItemLote> ObterPorNotaEProduto(int numeroOrdemNota, string codigoProduto, string codigoLote = "")
        {
            var query = Session.QueryOver<ConferePedidoItemLote>()
                .Where(x => x.NumeroOrdemNota == numeroOrdemNota)
                .Where(x => x.CodigoProduto == codigoProduto);
            // An empty or null lot leaves the lot filter off, returning all lots of the product on
            // that note.
            if(!string.IsNullOrEmpty(codigoLote))
                query.Where(x => x.Lote == codigoLote);
            var items = query.List();
            return items;
        }

        /// <summary>
        /// Inserir rapidamente item de conferencia
        /// </summary>
        /// <param name="numeroLista">numero da lista</param>
        /// <param name="numeroOrdemNota">numero da nota</param>
        /// <param name="numeroPedidoCompra">numero do pedido de compra</param>
        /// <param name="codigoProduto">codigo do produto</param>
        /// <param name="codigoLote">codigo do lote</param>
        /// <param name="quantidade">quantidade</param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool Inserir(int numeroLista, int numeroOrdemNota, int numeroPedidoCompra, string codigoProduto, string codigoLote, double quantidade)
        {
            // Raw insert with no existence check, so calling it twice for the same key adds a
            // second row or fails on a database key.
            string sqlInsert = @"INSERT INTO conferepedidoitemlote (NUMEROLISTA, CODPRO, LOTE, QUANTCONFERIDA, NUMPED, NUMORD) 
                VALUES (:numeroLista, :codigoProduto, :codigoLote, :quantidade, :numeroPedidoCompra, :numeroOrdemNota)";
            var retorno = Session.CreateSQLQuery(sqlInsert)
                .SetInt32("numeroLista", numeroLista)
                .SetInt32("numeroPedidoCompra", numeroPedidoCompra)                
                .SetInt32("numeroOrdemNota", numeroOrdemNota)
                .SetString("codigoProduto", codigoProduto)
                .SetString("codigoLote", codigoLote)
                .SetDouble("quantidade", quantidade)
                .UniqueResult();
            // Always returns true; the result of the statement is not inspected.
            return true;
        }
        /// <summary>
        /// Atualizar rapidamente os dados
        /// </summary>
        /// <param name="numeroLista">numero da lista</param>
        /// <param name="numeroOrdemNota">numero da nota</param>
        /// <param name="codigoProduto">codigo do produto</param>
        /// <param name="codigoLote">codigo do lote</param>
        /// <param name="quantidade">quantidade a ser incrementada</param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarQuantidade(int numeroLista, int numeroOrdemNota, string codigoProduto, string codigoLote, double quantidade)
        {
            // Adds to the checked quantity instead of replacing it, so calling twice with 2 leaves
            // it 4 higher; a negative amount subtracts.
            string sqlUpdate = @"Update conferepedidoitemlote Set QUANTCONFERIDA = QUANTCONFERIDA + :quantidade
                where NUMEROLISTA =:numeroLista
                        AND CODPRO = :codigoProduto
                        AND rtrim(LOTE) = :codigoLote
                        AND NUMORD = :numeroOrdemNota";
            var retorno = Session.CreateSQLQuery(sqlUpdate)
                .SetInt32("numeroLista", numeroLista)
                .SetInt32("numeroOrdemNota", numeroOrdemNota)
                .SetString("codigoProduto", codigoProduto)
                .SetString("codigoLote", codigoLote.TrimEnd())
                .SetDouble("quantidade", quantidade)
                .UniqueResult();
            // Always returns true, even when no row was updated.
            return true;
        }

    }
}
