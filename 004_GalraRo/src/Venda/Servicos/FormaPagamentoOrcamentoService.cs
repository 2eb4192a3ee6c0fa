/*
 * Provides read-only payment queries for a sales budget as a WCF service that creates one instance
 * per call. Each method loads the budget with Orcamento.Obter, passing false as the second
 * argument. It then asks the entity for payment forms, document types, the chosen form,
 * installments or the due-date recalculation flag. Results are converted into contracts, and null
 * results are returned unchanged.
 */
using GalraRo.Core;
using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using System.Collections.Generic;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System.ServiceModel;
using Spring.Transaction;
using Spring.Transaction.Interceptor;

namespace GalraRo.Venda.Servicos
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
                   AddressFilterMode = AddressFilterMode.Any)]
    public class FormaPagamentoOrcamentoService : IFormaPagamentoOrcamentoService
    {
        public IList<FormaPagamentoContract> ListarFormasPagamento(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, false);
            var result = orcamento.ListarFormasPagamento();

            return result?.TransformList<FormaPagamentoContract>();
        }

        /// <summary>
        /// The payment form code is passed to the entity, which decides which document types belong
        /// to that form.
        /// </summary>
        public IList<TipoDocumentoContract> ListarTiposDocumento(string identificadorOrcamento, int codigoFormaPagamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, false);
            var result = orcamento.ListarTiposDocumento(codigoFormaPagamento);

            return result?.TransformList<TipoDocumentoContract>();
        }

        public FormaPagamentoContract ObterFormaPagamento(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, false);
            var result = orcamento.ObterFormaPagamento();

            return result?.Transform<FormaPagamentoContract>();
        }

        /// <summary>
        /// Installments come from the entity and are converted one by one into ParcelaContract
        /// items.
        /// </summary>
        public IList<ParcelaContract> ObterParcelas(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, false);
            var result = orcamento.ObterParcelas();

            return result?.TransformList<ParcelaContract>();
        }

        /// <summary>
        /// Returns the entity's boolean directly, with no contract conversion.
        /// </summary>
        public bool ObterRecalcularVencimentoNoFaturamento(string identificadorOrcamento)
        {
            var orcamento = Orcamento.Obter(identificadorOrcamento, false);
            return orcamento.ObterRecalculcarVencimentoNoFaturamento();
        }
    }
}
