/*
 * Declares a one-operation WCF contract, tagged "SubCategoriaECommerceService", whose Salvar sends
 * an e-commerce subcategory contract and returns it wrapped in a Result, with
 * GenericFaultException as its declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Produto.Contratos;
using GalraRo.Web;
using System.ServiceModel;
namespace GalraRo.Produto.Servicos
{
    [ObjectMap("SubCategoriaECommerceService")]
    [ServiceContract]
    public interface ISubCategoriaECommerceService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<SubCategoriaECommerceContract> Salvar(SubCategoriaECommerceContract subCategoriaECommerceContract);
    }
}
