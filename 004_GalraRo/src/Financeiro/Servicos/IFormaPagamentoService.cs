namespace GalraRo.Financeiro.Servicos
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using Core;
    using GalraRo.Domain.Orcamento.Contracts.Comum;
    using GalraRo.Financeiro.Contratos;
    using GalraRo.Financeiro.Contratos.Parcelamento;
    using GalraRo.Web;


    /// <summary>
    /// Service contract for payment methods and their document types, resolved by the name
    /// "FormaPagamentoService" through ObjectMap. Every operation declares GenericFaultException as
    /// its fault, so a server failure reaches the client as that fault type. The e-commerce mapping
    /// query returns its list inside Result, like the other e-commerce mappings, while the other
    /// operations return plain lists. The plural lookup takes a List of payment method oids and
    /// returns TipoDocumentoListContract instead of TipoDocumentoContract. Its callers must not be
    /// switched to the single-oid overload's result type. The somenteTransacaoCieloLio flag narrows
    /// both lookups in the same way.
    /// </summary>
    [ObjectMap("FormaPagamentoService")]
    [ServiceContract]
    public interface IFormaPagamentoService
    {
        /// <summary>
        /// Recupera a lista de formas de pagamento
        /// </summary>
        /// <returns>Lista de formas de pagamento</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<FormaPagamentoContract> Listar();

        /// <summary>
        /// Recupera a lista de tipos de documento
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<TipoDocumentoContract> ListarTiposDocumento(int codigoFormaPagamento);

        /// <summary>
        /// Recupera o mapeamento entre formas de pagamento e tipos de documento do e-commerce
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        Result<IList<MapeamentoFormaPagamentoTipoDocumentoECommerceContract>> ObterMapeamentoFormaPagamentoTipoDocumentoECommerce(FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract filtro);

        /// <summary>
        /// Recupera os tipos de documento utilizados na v enda a partir da forma de pagamento
        /// </summary>
        /// <param name="oidFormaDePagamento">Oid da forma de pagamento</param>
        /// <param name="somenteTransacaoCieloLio">Somente documentos que necessitem de transação da Cielo</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<TipoDocumentoContract> ListarTiposDocumentoPorFormaPagamento(int oidFormaDePagamento, bool somenteTransacaoCieloLio);

        /// <summary>
        /// Recupera os tipos de documento utilizados na venda a partir das formas de pagamento
        /// </summary>
        /// <param name="oidFormaDePagamentos">Oid da forma de pagamento</param>
        /// <param name="somenteTransacaoCieloLio">Somente documentos que necessitem de transação da Cielo</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<TipoDocumentoListContract> ListarTiposDocumentoPorFormaPagamentos(List<int> oidFormaDePagamentos, bool somenteTransacaoCieloLio);
    }
}
