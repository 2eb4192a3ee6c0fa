/*
 * Defines Agrupamento access: lists the groupings for an item oid and a role oid, with
 * ordernarPeloOidDescendente and somenteLeitura both defaulting to true.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("AgrupamentoRepository")]
    public interface IAgrupamentoRepository : IRepositoryBase<Agrupamento>
    {
        IList<Agrupamento> ObterLista(int oidItem, int oidPapel, bool ordernarPeloOidDescendente = true, bool somenteLeitura = true);
    }
}
