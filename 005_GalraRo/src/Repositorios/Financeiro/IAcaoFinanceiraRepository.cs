/*
 * Repository contract for AcaoFinanceira entities, mapped to AcaoFinanceiraRepository, base
 * operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Financeiro
{
    [ObjectMap("AcaoFinanceiraRepository")]
    public interface IAcaoFinanceiraRepository : IRepositoryBase<AcaoFinanceira>
    {
    }
}
