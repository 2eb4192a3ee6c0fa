/*
 * Declares the WCF service contract for average-term sales with two bool operations. The second
 * takes a payment form code and an orcamento value. Both declare GenericFaultException as their
 * typed fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("VendaPrazoMedioService")]
    [ServiceContract]
    public interface IVendaPrazoMedioService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExisteVendaPrazoMedioEFormaDepagamento();

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool PendenciaPrazoMedioEntrega(int codigoFormaPagamento, double valorOrcamento);
    }
}
