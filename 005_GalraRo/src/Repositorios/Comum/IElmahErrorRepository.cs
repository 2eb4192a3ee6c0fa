/*
 * Repository contract for ElmahError entities, mapped to ElmahErrorRepository, base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ElmahErrorRepository")]
    public interface IElmahErrorRepository : IRepositoryBase<ElmahError>
    {
    }
}
