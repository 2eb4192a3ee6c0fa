/*
 * Repository contract for PlataformaECommerce entities, mapped to PlataformaECommerceRepository,
 * base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("PlataformaECommerceRepository")]
    public interface IPlataformaECommerceRepository : IRepositoryBase<PlataformaECommerce>
    {
    }
}
