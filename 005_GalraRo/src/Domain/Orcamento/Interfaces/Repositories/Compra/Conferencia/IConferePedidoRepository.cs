/*
 * Declares the repository contract for ConferePedido, adding a write of a situation code for a
 * list and a lookup by entry note order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Compra.Conferencia;


namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra.Conferencia
{
    [ObjectMap("ConferePedidoRepository")]
    public interface IConferePedidoRepository : IRepositoryBase<ConferePedido>
    {
        void GravarEmUso(int numeroLista, int situacao);
        ConferePedido ObterPeloNumeroOrdemNota(int numeroOrdemNotaEntrada);
    }
}
