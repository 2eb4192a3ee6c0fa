/*
 * Repository contract for Aplicativo entities, mapped to AplicativoRepository, base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("AplicativoRepository")]
    public interface IAplicativoRepository : IRepositoryBase<Aplicativo>
    {
    }
}
