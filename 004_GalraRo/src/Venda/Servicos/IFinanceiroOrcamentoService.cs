/*
 * WCF service contract for parcel handling on an orçamento, with every operation keyed by the
 * string identificadorOrcamento. AtualizarParcela and AtualizarParcelaContrato each take one
 * ParcelaContract, and ExcluirParcelas takes a list. The other operations list or fetch portadora
 * accounts, document types, parcel types and the remaining amount. Every operation declares
 * GenericFaultException as its fault, so failures reach callers as typed faults.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Financeiro;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using System.Collections.Generic;
using System.ServiceModel;


namespace GalraRo.Venda.Servicos
{
    [ObjectMap("FinanceiroOrcamentoService")]
    [ServiceContract]
    public interface IFinanceiroOrcamentoService
    {
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizarParcelaContract AtualizarParcela(string identificadorOrcamento, ParcelaContract parcela);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        AtualizarParcelaContratoContract AtualizarParcelaContrato(string identificadorOrcamento, ParcelaContract parcela);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ExcluirParcelasContract IgualarParcelasPrazo(string identificadorOrcamento);

        /// <summary>
        /// Shares its reply type with IgualarParcelasPrazo, which takes only the orçamento
        /// identifier and no parcels.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        ExcluirParcelasContract ExcluirParcelas(string identificadorOrcamento, IList<ParcelaContract> parcelas);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ContaPortadoraContract> ListarContasPortadoras(string identificadorOrcamento);

        /// <summary>
        /// tipoParcela is nullable and defaults to null, so callers compiled against this interface
        /// may omit it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoDocumentoContract> ListarTiposDocumentoParaEdicao(string identificadorOrcamento, TipoParcela? tipoParcela = null);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        TipoDocumentoContract ObterTipoDocumento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoParcelaContract> ListarTiposParcelas(string identificadorOrcamento);

        /// <summary>
        /// Returns a bare double, the same type as ValorRestanteParcela in the parcel contracts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        double ObterValorRestanteParcela(string identificadorOrcamento);
    }
}
