/*
 * Repository contract for CaracteristicaECommerce entities, mapped to
 * CaracteristicaECommerceRepository, with only the inherited base operations.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto
{
    [ObjectMap("CaracteristicaECommerceRepository")]
    public interface ICaracteristicaECommerceRepository : IRepositoryBase<CaracteristicaECommerce>
    {
    }
}
