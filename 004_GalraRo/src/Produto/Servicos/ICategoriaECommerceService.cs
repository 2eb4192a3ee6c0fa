/*
 * Declares a single-operation WCF contract that saves an e-commerce category and returns the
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
    [ObjectMap("CategoriaECommerceService")]
    public interface ICategoriaECommerceService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<CategoriaECommerceContract> Salvar(CategoriaECommerceContract categoriaECommerceContract);
    }
}
