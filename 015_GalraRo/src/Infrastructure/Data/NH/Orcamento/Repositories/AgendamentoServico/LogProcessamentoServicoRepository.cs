/*
 * Repository for LogProcessamentoServico with no members of its own; everything comes from
 * RepositoryBase and ILogProcessamentoServicoRepository.
 */
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class LogProcessamentoServicoRepository : RepositoryBase<LogProcessamentoServico>,
        ILogProcessamentoServicoRepository
    {
    }
}
