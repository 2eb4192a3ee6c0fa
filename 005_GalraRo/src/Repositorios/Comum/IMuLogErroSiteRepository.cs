/*
 * Repository contract for MuLogErroSite entities, mapped to MuLogErroSiteRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("MuLogErroSiteRepository")]
    public interface IMuLogErroSiteRepository : IRepositoryBase<MuLogErroSite>
    {
    }
}
