/*
 * Repository contract for ItemAutorizado entities, mapped to ItemAutorizadoRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ItemAutorizadoRepository")]
    public interface IItemAutorizadoRepository : IRepositoryBase<ItemAutorizado>
    {
    }
}
