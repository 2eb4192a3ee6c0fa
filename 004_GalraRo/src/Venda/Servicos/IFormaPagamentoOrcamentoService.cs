/*
 * WCF service contract for reading an orçamento's payment data. It covers the available payment
 * forms, the document types for a given payment-form code, the chosen form, its parcels and the
 * due-date recalculation flag. Each operation takes the orçamento identifier and declares
 * GenericFaultException as its fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento;
using System.Collections.Generic;
using System.ServiceModel;


namespace GalraRo.Venda.Servicos
{
    [ObjectMap("FormaPagamentoOrcamentoService")]
    [ServiceContract]
    public interface IFormaPagamentoOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<FormaPagamentoContract> ListarFormasPagamento(string identificadorOrcamento);

        /// <summary>
        /// Unlike ListarTiposDocumentoParaEdicao in IFinanceiroOrcamentoService, this picks the
        /// payment form by its integer code.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoDocumentoContract> ListarTiposDocumento(string identificadorOrcamento, int codigoFormaPagamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        FormaPagamentoContract ObterFormaPagamento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ParcelaContract> ObterParcelas(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ObterRecalcularVencimentoNoFaturamento(string identificadorOrcamento);
    }
}
