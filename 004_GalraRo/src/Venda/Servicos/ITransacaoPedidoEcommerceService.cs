/*
 * Declares the WCF service contract for e-commerce order transactions. One operation looks them up
 * by an int order number and the other creates them from a list of parcel data. Both declare
 * GenericFaultException as their typed fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.TransacaoPedidoEcommerce;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("TransacaoPedidoEcommerceService")]
    [ServiceContract]
    public interface ITransacaoPedidoEcommerceService
    {

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TransacaoPedidoEcommerceContract>  BuscarPorPedido(int numeroPedido);


        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TransacaoPedidoEcommerceContract> CriarAPartirDeParcelas(IList<CriarAPartirDeParcelaContract> dadosParcelas);

    }
}
