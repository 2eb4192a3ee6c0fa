/*
 * Returns the links between purchase orders and sales orders for one entry note, matched on the
 * code of the note association. An invalid note number throws a DomainLayerException.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia;
using GalraRo.Entidades.Compra;

using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra
{
    public class PedidoCompraRelacionadoPedidoVendaRepository : RepositoryBase<PedidoCompraRelacionadoPedidoVenda>, IPedidoCompraRelacionadoPedidoVendaRepository
    {
        public IList<PedidoCompraRelacionadoPedidoVenda> Obter(int numeroOrdemNota)
        {
            // A number of zero or less, or exactly 7, counts as "not informed" and throws before
            // any query runs.
            if(numeroOrdemNota <= 0 || numeroOrdemNota == 7)
                throw new DomainLayerException("Número da Nota Fiscal de Entrada não foi informado");

            var pedidoCompraRelacionadoPedidoVendas = Session.QueryOver<PedidoCompraRelacionadoPedidoVenda>()
                .Where(x => x.NotaFiscalEntrada.Codigo == numeroOrdemNota).List<PedidoCompraRelacionadoPedidoVenda>();

            return pedidoCompraRelacionadoPedidoVendas;
        }
    }
}
