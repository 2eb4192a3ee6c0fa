/*
 * Declares the WCF service contract for offers. It returns a paged list of a product's offers
 * built from a filter contract, and provides a parameterless bool query. Both operations declare
 * GenericFaultException.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Produto.Contratos.Preco;
using System.ServiceModel;

namespace GalraRo.Produto.Servicos
{
    [ServiceContract]
    [ObjectMap("OfertaService")]
    public interface IOfertaService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<OfertaProdutoContract> ListarOfertasProduto(FiltrosListarOfertasProdutoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool UtilizaGrupoDeOfertaFilialAreaVenda();
    }
}
