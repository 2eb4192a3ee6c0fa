/*
 * Lists service schedulings, optionally limited to one service type, and returns them converted to
 * contracts instead of entities.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.AgendamentoServico;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class AgendamentoServicoRepository : RepositoryBase<Domain.Orcamento.Entities.AgendamentoServico.AgendamentoServico>, IAgendamentoServicoRepository
    {
        /// <summary>
        /// This is an explicit interface implementation, so callers reach it only through
        /// IAgendamentoServicoRepository.
        /// </summary>
        IList<AgendamentoServicoContract> IAgendamentoServicoRepository.Obter(int? idTipoServico)
        {
            Domain.Orcamento.Entities.AgendamentoServico.AgendamentoServico agendamentoAlias = null;

            var query = Session.QueryOver(() => agendamentoAlias);

            // A null idTipoServico adds no filter, so every row is returned.
            if (idTipoServico.HasValue)
                query.Where(() => agendamentoAlias.IdTipoServico == idTipoServico);

            var entities = query.List<Domain.Orcamento.Entities.AgendamentoServico.AgendamentoServico>();

            // Entities are turned into AgendamentoServicoContract objects here, so callers receive
            // contracts rather than session-bound entities.
            var result = entities.TransformList<AgendamentoServicoContract>();

            return result;
        }
    }
}
