/*
 * Declares a lookup of one Grid by module and grid name.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("GridRepository")]
    public interface IGridRepository : IRepositoryBase<Grid>
    {
        Grid Obter(string modulo, string nomeGrid);
    }
}
