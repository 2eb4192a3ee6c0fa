/*
 * Repository contract for ComposicaoFuturo entities, tagged with ObjectMap. It adds one lookup of
 * the compositions linked to a given search id.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.AgendamentoServico;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico
{
    [ObjectMap("ComposicaoFuturoRepository")]
    public interface IComposicaoFuturoRepository : IRepositoryBase<ComposicaoFuturo>
    {
        IList<ComposicaoFuturo> ObterListaComposicaoFuturoViaIdPesquisa(int idPesquisa);
    }
}
