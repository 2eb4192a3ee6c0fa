/*
 * Repository contract for MuLogIntegracaoPedido entities, mapped to
 * MuLogIntegracaoPedidoRepository, adding nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Comum;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Comum
{
    [ObjectMap("MuLogIntegracaoPedidoRepository")]
    public interface IMuLogIntegracaoPedidoRepository : IRepositoryBase<MuLogIntegracaoPedido>
    {
    }
}
