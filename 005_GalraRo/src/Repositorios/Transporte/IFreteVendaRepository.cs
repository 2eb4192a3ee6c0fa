/*
 * Repository contract for FreteVenda entities, mapped to FreteVendaRepository, base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("FreteVendaRepository")]
    public interface IFreteVendaRepository : IRepositoryBase<FreteVenda>
    {
    }
}
