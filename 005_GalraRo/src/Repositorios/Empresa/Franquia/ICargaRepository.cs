/*
 * Repository contract for Carga entities that adds to the generic base repository one list query
 * keyed by a sales area code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Empresa.Franquia;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Empresa.Franquia
{
    [ObjectMap("CargaRepository")]
    public interface ICargaRepository : IRepositoryBase<Carga>
    {
        IList<Carga> ListarValidas(int codigoAreaVenda);
    }
}
