/*
 * Defines unit-of-measure access with two Listar overloads: the full list, and one page selected
 * by FiltrosListarUnidadesContract.
 */
using System.Collections.Generic;
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("UnidadeMedidaRepository")]
    public interface IUnidadeMedidaRepository : IRepositoryBase<UnidadeMedida>
    {
        IList<UnidadeMedida> Listar();
        PageMessage<UnidadeMedida> Listar(FiltrosListarUnidadesContract filtros);
    }
}
