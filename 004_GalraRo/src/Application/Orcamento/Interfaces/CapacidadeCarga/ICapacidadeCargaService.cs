/*
 * Exposes two WCF operations that take a VerificarDisponibilidadeContract from
 * GalraRo.Integracao.Contratos. One returns a CapacidadeCargaContract and the other a string, and
 * both declare GenericFaultException as their fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.CapacidadeCarga;
using System.ServiceModel;
using GalraRo.Integracao.Contratos;

namespace GalraRo.Application.Orcamento.Interfaces.CapacidadeCarga
{
    [ObjectMap("CapacidadeCargaService")]
    [ServiceContract]
    public interface ICapacidadeCargaService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        CapacidadeCargaContract VerificarDisponibilidadeCapacidadeDeCarga(VerificarDisponibilidadeContract VerificarDisponibilidade);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ProximaDisponibilidadeCapacidadeDeCarga(VerificarDisponibilidadeContract filtros);

    }
}
