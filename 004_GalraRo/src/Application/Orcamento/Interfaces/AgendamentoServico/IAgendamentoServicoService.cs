/*
 * Exposes a WCF operation that returns AgendamentoServicoContract items wrapped in ResponseMuDto,
 * declaring GenericFaultException as its fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts;
using GalraRo.Domain.Orcamento.Contracts.AgendamentoServico;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Interfaces.AgendamentoServico
{
    [ObjectMap("AgendamentoServicoService")]
    [ServiceContract]
    public interface IAgendamentoServicoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ResponseMuDto<IList<AgendamentoServicoContract>> ObterAgendamentoServico(int? OidAgendamento);
    }
}
