/*
 * Exposes two WCF operations keyed by an int idAgendamento. Each returns a bool inside
 * ResponseMuDto and declares GenericFaultException as its fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts;
using System.ServiceModel;

namespace GalraRo.Application.Orcamento.Interfaces.AgendamentoServico
{
    [ObjectMap("PrecoService")]
    [ServiceContract]
    public interface IPrecoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ResponseMuDto<bool> GravarPesquisaPendente(int idAgendamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ResponseMuDto<bool> RemarcarPrecoProduto(int idAgendamento);
    }
}
