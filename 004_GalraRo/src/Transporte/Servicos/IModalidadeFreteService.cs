/*
 * Declares a one-operation WCF contract that lists freight modalities as ModalidadeFreteContract
 * items and declares GenericFaultException as the fault clients may receive.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Transporte.Servicos
{
    [ObjectMap("ModalidadeFreteService")]
    [ServiceContract]
    public interface IModalidadeFreteService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ModalidadeFreteContract> ListarModalidadesFrete();
    }
}
