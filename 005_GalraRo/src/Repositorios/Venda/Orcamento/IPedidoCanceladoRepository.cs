/*
 * Extends IRepositoryBase for PedidoCancelado with a last-ID query and a lookup of one
 * PedidoCancelado by its int id.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("PedidoCanceladoRepository")]
    public interface IPedidoCanceladoRepository : IRepositoryBase<PedidoCancelado>
    {
        int ObterUltimoID();

        PedidoCancelado ObterPedidoCanceladoComprovanteCredito(int idPedidoCancelado);
    }
}
