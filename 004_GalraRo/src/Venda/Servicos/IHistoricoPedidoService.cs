/*
 * WCF contract exposing one operation, Gravar, which takes a HistoricoPedidoContract and returns
 * an int, with GenericFaultException as its declared fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using System.ServiceModel;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("HistoricoPedidoService")]
    [ServiceContract]
    public interface IHistoricoPedidoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        int Gravar(HistoricoPedidoContract historico);
    }
}
