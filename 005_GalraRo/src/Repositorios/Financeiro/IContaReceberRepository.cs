/*
 * Repository contract for ContaReceber entities, mapped to ContaReceberRepository, base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("ContaReceberRepository")]
    public interface IContaReceberRepository : IRepositoryBase<ContaReceber>
    {
    }
}
