/*
 * Repository contract for ContaContabil entities, mapped to ContaContabilRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Contabilidade;

namespace GalraRo.Repositorios.Contabilidade
{
    [ObjectMap("ContaContabilRepository")]
    public interface IContaContabilRepository : IRepositoryBase<ContaContabil>
    {
    }
}
