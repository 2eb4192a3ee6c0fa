/*
 * Repository contract for MuLogEstoqueArmazem entities, mapped to MuLogEstoqueArmazemRepository,
 * base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("MuLogEstoqueArmazemRepository")]
    public interface IMuLogEstoqueArmazemRepository : IRepositoryBase<MuLogEstoqueArmazem>
    {
    }
}
