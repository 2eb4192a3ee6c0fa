/*
 * Defines state access whose Listar returns EstadoContract objects rather than Estado entities.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("EstadoRepository")]
    public interface IEstadoRepository : IRepositoryBase<Estado>
    {
        IList<EstadoContract> Listar();
    }
}
