/*
 * Declares lookups of a TokenUsuario by hash and of the Usuario for a user code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("TokenUsuarioRepository")]
    public interface ITokenUsuarioRepository : IRepositoryBase<TokenUsuario>
    {
        TokenUsuario ObterPorHash(string hash);
        /// <summary>
        /// Returns a Usuario by code from this token repository, which does not use the token
        /// entity type.
        /// </summary>
        Usuario ObterUsuario(int codigoUsuario);
    }
}
