/*
 * Declares a one-operation WCF contract that returns the ConhecimentoTransporteContract items for
 * one numeroOrcamento, with GenericFaultException as its declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Transporte.Contratos.ConhecimentoTransporte;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Transporte.Servicos
{
	[ObjectMap("TransporteService")]
	[ServiceContract]
	public interface ITransporteService
	{
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ConhecimentoTransporteContract> ListarConhecimentoTransportePorOrcamento(int numeroOrcamento);
    }
}
