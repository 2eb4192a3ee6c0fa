/*
 * Declares a single-operation WCF contract that saves an e-commerce department and returns the
 * contract wrapped in GalraRo.Web's Result type.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Produto.Contratos;
using GalraRo.Web;
using System.ServiceModel;

namespace GalraRo.Produto.Servicos
{
    [ServiceContract]
    [ObjectMap("DepartamentoECommerceService")]
    public interface IDepartamentoECommerceService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<DepartamentoECommerceContract> Salvar(DepartamentoECommerceContract departamentoECommerceContract);
    }
}
