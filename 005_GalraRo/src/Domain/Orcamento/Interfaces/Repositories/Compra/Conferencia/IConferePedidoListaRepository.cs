/*
 * Declares the repository contract for ConferePedidoLista records, adding one lookup by list
 * number, note order number, product code and purchase order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;


namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia
{
    [ObjectMap("ConferePedidoListaRepository")]
    public interface IConferePedidoListaRepository : IRepositoryBase<ConferePedidoLista>
    {
        ConferePedidoLista Obter(int mumeroLista, int numeroOrdemNota, string codigoProduto, int numeroPedidoCompra);
    }
}
