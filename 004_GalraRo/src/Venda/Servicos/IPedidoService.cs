/*
 * Declares the WCF service contract for order operations. Each operation takes an int order
 * number, a filter contract or a reference string. The interface holds no state and sets no call
 * order of its own. Every operation declares GenericFaultException as a typed fault, so a client
 * can catch it as FaultException of that type instead of an untyped fault.
 */
using GalraRo.Core;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Vendedor;
using GalraRo.Web;
using System.ServiceModel;
using GalraRo.Core.Services.Exceptions;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("PedidoService")]
    [ServiceContract]
    public interface IPedidoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        string ConsultarControleDeExclusividade(int numeroPedido);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AdicionarControleDeExclusividade(int numeroPedido, string codigoSitManut = null);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExcluirControleDeExclusividade(int numeroPedido);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        UltimoPedidoVendedorContract EditarUltimoPedidoVendedor(int numeroPedido);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<PageMessage<PedidoECommerceContract>> ObterPedidoECommerce(FiltroPedidoECommerceContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<DadosPedidoBuscaPorReferenciaContract> ObterDadosPedidoPorReferencia(string referencia);
    }
}
