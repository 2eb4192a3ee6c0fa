/*
 * Declares the WCF contract for clients on open orders. It pages open orders from a search
 * contract and, given an order identifier string, returns the order's client and whether a
 * purchase-order line may be entered. All operations declare GenericFaultException faults.
 */
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Venda.Contratos.Orcamento;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("ClienteOrcamentoService")]
    [ServiceContract]
    public interface IClienteOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<OrcamentoAbertoContract> ConsultarOrcamentosEmAberto(PesquisaOrcamentoAbertoContract pesquisa);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ClienteContract ObterClienteOrcamento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ObterPermissaoInformarLinhaPedidoCompra(string identificadorOrcamento);
    }
}
