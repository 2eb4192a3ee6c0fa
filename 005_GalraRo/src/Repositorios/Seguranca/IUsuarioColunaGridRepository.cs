/*
 * Declares access to the grid column settings of each user: all columns for a user and grid, or
 * one column.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("UsuarioColunaGridRepository")]
    public interface IUsuarioColunaGridRepository : IRepositoryBase<UsuarioColunaGrid>
    {
        IList<UsuarioColunaGrid> ListarColunas(int codigoUsuario, int codigoGrid);
        /// <summary>
        /// Takes the user code and a column code and does not use a grid code.
        /// </summary>
        UsuarioColunaGrid ObterColuna(int codigoUsuario, int codigoColuna);
    }
}
