/*
 * Declares permission checks that link users, functionalities and actions.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("UsuarioFuncionalidadeAcaoRepository")]
    public interface IUsuarioFuncionalidadeAcaoRepository : IRepositoryBase<UsuarioFuncionalidadeAcao>
    {
        IList<UsuarioFuncionalidadeAcao> Listar(int codigoUsuario);
        UsuarioFuncionalidadeAcao Obter(int codigoUsuario, int codigoFuncionalidade, int codigoAcao);
        /// <summary>
        /// This overload returns a bool and also reports through achouPermissao_RET whether a
        /// permission record exists, so callers can tell a denied right from a missing one.
        /// </summary>
        bool Obter(int codigoUsuario, int codigoFuncionalidade, out bool achouPermissao_RET);
        /// <summary>
        /// Takes the functionality short code rather than its integer code.
        /// </summary>
        bool Permitido(int codigoUsuario, string siglaFuncionalidade);
    }
}
