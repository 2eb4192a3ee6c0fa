/*
 * Repository contract for Cfop entities, mapped to CfopRepository, base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal;

namespace GalraRo.Repositorios.Fiscal
{
    [ObjectMap("CfopRepository")]
    public interface ICfopRepository : IRepositoryBase<Cfop>
    {
    }
}
