/*
 * Defines Utilizacao access, returning a user's default branch as an int.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("UtilizacaoRepository")]
    public interface IUtilizacaoRepository : IRepositoryBase<Utilizacao>
    {
        int ObterFilialDefaultUsuario(int oidUsuario);
    }
}
