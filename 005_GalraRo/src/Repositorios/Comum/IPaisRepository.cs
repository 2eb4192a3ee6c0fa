/*
 * Repository contract for Pais entities, mapped to PaisRepository, base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("PaisRepository")]
    public interface IPaisRepository : IRepositoryBase<Pais>
    {
    }
}
