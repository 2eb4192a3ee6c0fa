/*
 * Declares the WCF service contract for outgoing invoices. Read operations are keyed by invoice
 * code or by order number. Paged queries return invoices by SEFAZ state or by conference state.
 * Write operations cover stock, delivery tracking, e-commerce order invoices and deposit
 * shipments. Every operation declares GenericFaultException as its fault contract, so a failure
 * reaches WCF clients as a typed fault. Results come back in three shapes: a bare value, a
 * PageMessage page, or a Result wrapper. A caller has to unpack each operation in the shape it
 * declares.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Fiscal;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;
using GalraRo.Integracao.Contratos;
using GalraRo.Web;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Fiscal.Servicos
{
    /// <summary>
    /// ServiceContract turns the interface into a WCF contract. Method names become operation names
    /// and parameter names become message element names. Renaming any of them changes the wire
    /// contract and breaks existing clients.
    /// </summary>
    [ServiceContract]
    [ObjectMap("NotaFiscalSaidaService")]
    public interface INotaFiscalSaidaService
    {
        #region Métodos Públicos

        /// <summary>
        /// This operation and the next three take only the invoice's integer code and return an
        /// unpaged list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ContaReceberNotaFiscalSaidaContract> ListarContasReceber(int codigoNotaFiscal);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<HistoricoExpedicaoNotaFiscalSaidaContract> ListarHistoricoExpedicao(int codigoNotaFiscal);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemNotaFiscalSaidaContract> ListarItens(int codigoNotaFiscal);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<LoteItemNotaFiscalSaidaContract> ListarLotes(int codigoNotaFiscal);

        /// <summary>
        /// This operation is keyed by order number instead of invoice code, so one call can return
        /// several invoices.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<NotaFiscalSaidaContract> ListarNotasFiscaisPedido(int numeroPedido);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        EntregaNotaFiscalSaidaContract ObterEntrega(int codigoNotaFiscal);

        /// <summary>
        /// The two SEFAZ queries share the same filter contract and the same paged result type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAutorizadasPelaSefaz(FiltrosDocumentoSaidaContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasCanceladasPelaSefaz(FiltrosDocumentoSaidaContract filtros);

        /// <summary>
        /// Here paging is passed as an explicit page number and page size, not inside a filter
        /// contract. The integration id and both dates are nullable, so a caller may send them as
        /// null.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<NotaFiscalSaidaIntegracaoContract> ObterNotasAguardandoConferencia(int numeroPagina, int tamanhoPagina, int? oidIntegracao, System.DateTime? dataInicial, System.DateTime? dataFinal);

        /// <summary>
        /// This write returns a bare bool, while several later writes return Result&lt;bool&gt;.
        /// Callers read the outcome differently for each.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarEstoque(BaixaSaldoContract baixaSaldo);

        /// <summary>
        /// The default of true for versaoEletro applies only to C# code that calls this interface
        /// directly. WCF metadata does not carry C# default parameter values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool RegistrarEntregaMercadoriaEletroVtex(RegistrarEntregaMercadoriaEletroVtexContract parametros, bool versaoEletro = true);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<UltimaCompraContract> UltimasComprasProduto(FiltrosUltimaCompraContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> AdicionarHistoricoControleEntregaNotaFiscal(AdicionarHistoricoControleEntregaContract entrada);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<NotasPedidoECommerceContract>> ObterNotasVendaPedidoECommerce(int numeroPedidoErp, int oidPlataforma);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<NotasEntreguesPedidoECommerceContract>> ObterNotasEntreguesPedidosECommerce(int oidPlataforma);

        /// <summary>
        /// The contract type is written in full, which ties it to
        /// GalraRo.Fiscal.Contratos.NotaFiscal whatever other imported namespaces contain. The next
        /// operation takes the same type but returns a bare bool instead of Result&lt;bool&gt;.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> GravarNotaFiscalPedidoECommerce(GalraRo.Fiscal.Contratos.NotaFiscal.NotaFiscalECommerceContract dados);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarControleEntregaNotaFiscalPedidoECommerce(GalraRo.Fiscal.Contratos.NotaFiscal.NotaFiscalECommerceContract dados);

        /// <summary>
        /// The namespace of the result type is not imported, so the type is written in full. The
        /// parameter names NumPedErp and ChaveAcessoNFe are message element names, so their exact
        /// casing is part of the contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<GalraRo.Domain.Orcamento.Contracts.Fiscal.NotaFiscal.NotasNaoEntreguesPedidoECommerceContract>> ObterNotasNaoEntreguesPedidosECommerce(int oidPlataforma, int NumPedErp, string ChaveAcessoNFe);

        /// <summary>
        /// This is the routing variant of the SEFAZ query, and it has its own filter and result
        /// contracts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<NotaFiscalSaidaIntegracaoRoteirizacaoContract> ObterNotasRoteirizadasAutorizadasPelaSefaz(FiltrosNotaFiscalSaidaIntegracaoRoteirizacaoContract filtros);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<bool> AtualizarCanhotoNotaFiscal(AtualizarCanhotoNotaFiscalContract entrada);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool AtualizarEstoqueDeposito(int numeroOrdem);

        /// <summary>
        /// chamadaPelaConferencia defaults to false only for direct C# callers, in the same way as
        /// versaoEletro above.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool GerarNFEnvioMercadoriaDeposito(int numeroOrdemNotaCompra, bool chamadaPelaConferencia = false);

        /// <summary>
        /// Unlike the bool-returning generator above, this variant takes a filter contract and
        /// returns the invoice together with its items.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        NotaFiscalSaidaComItensContract GerarNFEnvioMercadoriaDepositoSimplificada(FiltrosGerarNFEnvioMercadoriaDepositoSimplificadaContract dados);

        #endregion Métodos Públicos
    }
}
