/*
 * Repository contract for service scheduling, tagged with ObjectMap. It extends the generic
 * repository for AgendamentoServico and adds one query that returns contracts for a service type
 * id, which may be null.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Contracts.AgendamentoServico;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico
{
    [ObjectMap("AgendamentoServicoRepository")]
    public interface IAgendamentoServicoRepository : IRepositoryBase<Entities.AgendamentoServico.AgendamentoServico>
    {
        IList<AgendamentoServicoContract> Obter(int? IdTipoServico);
    }
}
