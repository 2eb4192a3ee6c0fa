/*
 * Defines Classificacao access, listing the classifications of one item oid; somenteLeitura
 * defaults to true.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ClassificacaoRepository")]
    public interface IClassificacaoRepository : IRepositoryBase<Classificacao>
    {
        IList<Classificacao> ObterPorItem(int oidItem, bool somenteLeitura = true);
    }
}
