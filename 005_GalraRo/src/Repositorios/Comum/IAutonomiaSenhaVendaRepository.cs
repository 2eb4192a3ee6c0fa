/*
 * Repository contract for AutonomiaSenhaVenda entities, mapped to AutonomiaSenhaVendaRepository,
 * base operations only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("AutonomiaSenhaVendaRepository")]
    public interface IAutonomiaSenhaVendaRepository : IRepositoryBase<AutonomiaSenhaVenda>
    {
    }
}
