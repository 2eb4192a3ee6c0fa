/*
 * Repository contract for CargaTransporte entities, mapped to CargaTransporteRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Transporte;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("CargaTransporteRepository")]
    public interface ICargaTransporteRepository : IRepositoryBase<CargaTransporte>
    {
    }
}
