/*
 * Repository contract for PesquisaFuturo entities, adding one parameterless query that returns a
 * list of searches.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico
{
    [ObjectMap("PesquisaFuturoRepository")]
    public interface IPesquisaFuturoRepository : IRepositoryBase<PesquisaFuturo>
    {
        IList<PesquisaFuturo> ObterPesquisaNaoInserida();
    }
}
