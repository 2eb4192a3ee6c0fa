/*
 * Repository contract for FilaNfAtacadoVarejo entities, mapped to FilaNfAtacadoVarejoRepository,
 * adding nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Fiscal;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal
{
    [ObjectMap("FilaNfAtacadoVarejoRepository")]
    public interface IFilaNfAtacadoVarejoRepository : IRepositoryBase<FilaNfAtacadoVarejo>
    {
    }
}
