/*
 * Declares the WCF service contract for an orcamento's payment plan. Every operation except
 * GerarParcelasPlanoPagamento identifies the orcamento by an identificadorOrcamento string. The
 * Definir operations each take one value for that orcamento and return a contract with the
 * outcome. The Listar operations return IList results for the same orcamento, and the Obter and
 * Existe operations read back its current plan. Every operation declares GenericFaultException as
 * its typed fault.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    [ObjectMap("PlanoPagamentoOrcamentoService")]
    [ServiceContract]
    public interface IPlanoPagamentoOrcamentoService
    {

        /// <summary>
        /// Returns nothing, so a caller learns of failure only through a fault. Without IsOneWay, a
        /// void WCF operation is still request-reply, so the caller waits for the service to
        /// finish.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AtualizarRecalcularParcelas(string identificadorOrcamento, bool recalcular);

        /// <summary>
        /// codigoCarencia is nullable, so a caller can send null as well as a code; the same holds
        /// for the two Definir operations that follow.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirCarenciaPlanoPagamentoContract DefinirCarenciaPlanoPagamento(string identificadorOrcamento, int? codigoCarencia);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirDocumentoEntradaContract DefinirDocumentoEntrada(string identificadorOrcamento, int? codigoDocumentoEntrada);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirParcelaPlanoPagamentoContract DefinirParcelaPlanoPagamento(string identificadorOrcamento, int? codigoParcela);

        /// <summary>
        /// Unlike the neighbouring Definir operations, codigoPlanoPagamento is a plain int, so a
        /// client cannot send null for it.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirPlanoPagamentoContract DefinirPlanoPagamento(string identificadorOrcamento, int codigoPlanoPagamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirPlanoPagamentoComEntradaContract DefinirPlanoPagamentoComEntrada(string identificadorOrcamento, bool comEntrada);

        /// <summary>
        /// valorEntrada is a nullable double, so null and 0 reach the service as different values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DefinirValorEntradaPlanoPagamentoContract DefinirValorEntradaPlanoPagamento(string identificadorOrcamento, double? valorEntrada);

        /// <summary>
        /// This is the only operation here without an identificadorOrcamento parameter; everything
        /// it uses must arrive inside gerarParcelasContract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PlanoPagamentoOrcamentoContract GerarParcelasPlanoPagamento(GerarParcelasContract gerarParcelasContract);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<CarenciaParcelaPlanoPagamentoContract> ListarCarenciasParcelaPlanoPagamento(string identificadorOrcamento, int codigoParcela);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ParcelaPlanoPagamentoContract> ListarParcelasPlanoPagamento(string identificadorOrcamento, int codigoPlanoPagamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<PlanoPagamentoContract> ListarPlanosPagamento(string identificadorOrcamento);

        /// <summary>
        /// The default of 0 for oidPlanoPagamento exists only for C# callers of this interface;
        /// remote clients send what their proxy supplies.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TipoDocumentoContract> ListarTiposDocumentoEntrada(string identificadorOrcamento, int oidPlanoPagamento = 0);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        DocumentoPlanoPagamentoContract ObterDocumentoPlanoPagamento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PlanoPagamentoOrcamentoContract ObterPlanoPagamento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        bool ExistePlanoPagamento(string identificadorOrcamento);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        void AtualizarRecalcularVencimentoNoFaturamento(string identificadorOrcamento, bool recalcular);
    }
}
