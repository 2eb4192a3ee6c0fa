/*
 * Declares a listing of all Modulo records with no filter.
 */
using GalraRo.Data;
using GalraRo.Entidades.Seguranca;
using GalraRo.Core;
using System.Collections.Generic;
namespace GalraRo.Repositorios.Seguranca
{
    [ObjectMap("ModuloRepository")]
    public interface IModuloRepository : IRepositoryBase<Modulo>
    {
        IList<Modulo> Listar();
    }
}
