/*
 * Declares a lookup of one user-grid setting.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("UsuarioGridRepository")]
    public interface IUsuarioGridRepository : IRepositoryBase<UsuarioGrid>
    {
        /// <summary>
        /// The grid id comes first and the user oid second, so swapped integer arguments will still
        /// compile.
        /// </summary>
        UsuarioGrid Obter(int idGrid, int oidUsuario);
    }
}
