/*
 * Writes history entries for orders and reads back the newest entry of an order. It finds the
 * order's latest date first, then loads the entry with exactly that date.
 */
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using Spring.Transaction.Interceptor;
using System;
using System.Data;
using System.Linq;

namespace GalraRo.Dominio.Repositorios
{
    public class HistoricoPedidoRepository : RepositoryBase<HistoricoPedido>, IHistoricoPedidoRepository
    {
        [Transaction(IsolationLevel.ReadUncommitted)]
        public void Gerar(Pedido pedido, string historico)
        {
            // Null or empty text writes nothing. Otherwise the entry copies the order's data and
            // is saved and flushed at once inside the transaction.
            if (!string.IsNullOrEmpty(historico))
            {
                var historicoPedido = new HistoricoPedido();
                historicoPedido.AtribuirDadosPedido(pedido);
                historicoPedido.Historico = historico;
                historicoPedido.SaveOrUpdate();
                historicoPedido.Flush();
            }
        }

        public HistoricoPedido ObterUltimoHistorico(int numeroPedido)
        {
            // Casting to DateTime? makes Max return null for an order with no entries instead of
            // throwing.
            DateTime? dataUltimoHistorico = Session.Query<HistoricoPedido>()
                                                            .Where(h => h.NumeroPedido == numeroPedido)
                                                            .Max(h => (DateTime?)h.Data);

            if (!dataUltimoHistorico.HasValue)
                return null;

            var dataHistorico = dataUltimoHistorico.Value;

            // SingleOrDefault expects at most one entry at that date, so two entries sharing the
            // latest timestamp make it throw.
            var retorno = Session.QueryOver<HistoricoPedido>()
                                                 .Where(h => h.NumeroPedido == numeroPedido && h.Data == dataHistorico)
                                                 .SingleOrDefault();
            return retorno;
        }
    }
}
