/*
 * Defines Comunicacao access, returning the entries of one item restricted to the given
 * TipoComunicacao values; somenteLeitura defaults to true.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Comum;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("ComunicacaoRepository")]
    public interface IComunicacaoRepository : IRepositoryBase<Comunicacao>
    {
        IList<Comunicacao> Obter(int oidItem, IEnumerable<TipoComunicacao> tipos, bool somenteLeitura = true);
    }
}
