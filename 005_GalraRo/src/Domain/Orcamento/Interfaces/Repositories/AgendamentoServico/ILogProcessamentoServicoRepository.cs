/*
 * Repository contract for LogProcessamentoServico entities; ObjectMap names
 * LogProcessamentoServicoRepository, and it adds nothing to IRepositoryBase.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico
{
    [ObjectMap("LogProcessamentoServicoRepository")]
    public interface ILogProcessamentoServicoRepository : IRepositoryBase<LogProcessamentoServico>
    {
    }
}
