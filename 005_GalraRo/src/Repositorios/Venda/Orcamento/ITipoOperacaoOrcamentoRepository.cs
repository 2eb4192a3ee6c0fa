/*
 * Extends IRepositoryBase for TipoOperacaoOrcamento with a listing filtered by a hierarquia string
 * and an optional branch oid that defaults to null.
 */
using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [GalraRo.Core.ObjectMap("TipoOperacaoOrcamentoRepository")]
    public interface ITipoOperacaoOrcamentoRepository : GalraRo.Data.IRepositoryBase<GalraRo.Entidades.Venda.Orcamento.TipoOperacaoOrcamento>
    {
        IList<TipoOperacaoOrcamento> Listar(string hierarquia, int? oidFilial = null);
    }
}
