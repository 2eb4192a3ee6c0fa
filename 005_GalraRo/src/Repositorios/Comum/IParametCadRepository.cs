/*
 * Defines ParametCad access, adding one call that returns a new int order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ParametCadRepository")]
    public interface IParametCadRepository : IRepositoryBase<ParametCad>
    {
        int ObterNovoNumeroOrdem();
    }
}
