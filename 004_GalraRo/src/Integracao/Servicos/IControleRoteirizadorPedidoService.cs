/*
 * Declares the WCF service contract for routing-control records tied to orders. It has two
 * bool-returning writes that both take ControleRoteirizadorPedidoContract. It also has two paged
 * queries, one at order-item level and one at order level, each with its own filter and result
 * contracts. Every operation declares GenericFaultException as its fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Integracao;
using System.ServiceModel;

namespace GalraRo.Integracao.Servicos
{
    [ServiceContract]
    [ObjectMap("ControleRoteirizadorPedidoService")]
    public interface IControleRoteirizadorPedidoService
    {
        #region Métodos Públicos

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool Gravar(ControleRoteirizadorPedidoContract controleRoteirizadorPedidoContract);

        /// <summary>
        /// This operation takes the same contract type as Gravar.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarStatusPorPedidoRemessa(ControleRoteirizadorPedidoContract controleRoteirizadorPedidoContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ControleRoteirizadorPedidoReturnContract> ObterControlesRoteirizacaoPorPedidoItem(FiltroControleRoteirizadorPedidoContract filtro);

        /// <summary>
        /// This is the order-level counterpart of the query above, using base filter and result
        /// types.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<ControleRoteirizadorPedidoReturnBaseContract> ObterControlesRoteirizacaoPorPedido(FiltroControleRoteirizadorPedidoBaseContract filtro);

        #endregion Métodos Públicos
    }
}
