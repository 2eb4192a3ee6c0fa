using GalraRo.Entidades.Venda.Orcamento;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Venda.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento;
using System;
using GalraRo.Core;
using System.Collections.Generic;
using ItemPlanoPagamentoOrcamento = GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento;
using System.ServiceModel;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento;
using GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento;
using GalraRo.Financeiro.Contratos;

namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// Representa a implementação do serviço de plano de pagamento do orçamento a ser exposto, encapsulando a implementação da entidade de domínio.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class PlanoPagamentoOrcamentoService : IPlanoPagamentoOrcamentoService
    {
        /// <summary>
        /// Modifica a propriedade de recalcular parcelas da operação 
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orcamento</param>
        /// <param name="recalcular">Se é para recalcular as parcelas ou não</param>
        public void AtualizarRecalcularParcelas(string identificadorOrcamento, bool recalcular)
        {
            // Each call loads the quote anew by its identifier, since the service keeps no state
            // between calls.
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            orcamento.AtualizarRecalcularParcelas(recalcular);
        }

        /// <summary>
        /// Modifica a propriedade de se recalcula das parcelas do orçamento a partir do faturamento 
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do Orcamento</param>
        /// <param name="recalcular">Se é para recalcular os dados ou não</param>
        public void AtualizarRecalcularVencimentoNoFaturamento(string identificadorOrcamento, bool recalcular)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            orcamento.AtualizarRecalcularVencimentoNoFaturamento(recalcular);
        }

        /// <summary>
        /// Define a carência do Plano de Pagamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoCarencia">Identificador da carência escolhida</param>
        public DefinirCarenciaPlanoPagamentoContract DefinirCarenciaPlanoPagamento(string identificadorOrcamento, int? codigoCarencia)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // A null grace code is passed through unchanged; the returned contract reflects the
            // quote after the change.
            orcamento.DefinirCarenciaPlanoPagamento(codigoCarencia);

            return orcamento.Transform<DefinirCarenciaPlanoPagamentoContract>();
        }

        /// <summary>
        /// Define o Documento de Entrada do Plano de Pagamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoDocumentoEntrada">Identificador do Documento de Entrada escolhido</param>
        public DefinirDocumentoEntradaContract DefinirDocumentoEntrada(string identificadorOrcamento, int? codigoDocumentoEntrada)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // A null document code is passed through unchanged; the result is read from the quote
            // after the change.
            orcamento.DefinirDocumentoEntrada(codigoDocumentoEntrada);

            return orcamento.Transform<DefinirDocumentoEntradaContract>();
        }

        /// <summary>
        /// Define a parcela do Plano de Pagamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoParcela">Identificador da parcela escolhida</param>
        public DefinirParcelaPlanoPagamentoContract DefinirParcelaPlanoPagamento(string identificadorOrcamento, int? codigoParcela)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // A null instalment code is passed through unchanged; the result is read from the
            // quote after the change.
            orcamento.DefinirParcelaPlanoPagamento(codigoParcela);

            return orcamento.Transform<DefinirParcelaPlanoPagamentoContract>();
        }

        /// <summary>
        /// Define o Plano de Pagamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoPlanoPagamento">Identificador do Plano de Pagamento escolhido</param>
        public DefinirPlanoPagamentoContract DefinirPlanoPagamento(string identificadorOrcamento, int codigoPlanoPagamento)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // Unlike the other setters, the plan code is not nullable, so a plan cannot be cleared
            // through this call.
            orcamento.DefinirPlanoPagamento(codigoPlanoPagamento);

            return orcamento.Transform<DefinirPlanoPagamentoContract>();
        }

        /// <summary>
        /// Define se o Plano de Pagamento possui entrada
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="comEntrada">Se o Plano de Pagamento possui entrada ou não</param>
        public DefinirPlanoPagamentoComEntradaContract DefinirPlanoPagamentoComEntrada(string identificadorOrcamento, bool comEntrada)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // The contract is built after the change, so it reflects whatever the quote derives
            // from the down-payment flag.
            orcamento.DefinirPlanoPagamentoComEntrada(comEntrada);

            return orcamento.Transform<DefinirPlanoPagamentoComEntradaContract>();
        }

        /// <summary>
        /// Define o valor de entrada do Plano de Pagamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="valorEntrada">Valor de entrada do Plano de Pagamento</param>
        public DefinirValorEntradaPlanoPagamentoContract DefinirValorEntradaPlanoPagamento(string identificadorOrcamento, double? valorEntrada)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // A null value is passed through unchanged; the contract is built after the change so
            // it shows any values the quote recomputed.
            orcamento.DefinirValorEntradaPlanoPagamento(valorEntrada);

            return orcamento.Transform<DefinirValorEntradaPlanoPagamentoContract>();
        }

        /// <summary>
        /// Gera as parcelas do Plano de Pagamento e recupera o Plano de Pagamento do orçamento
        /// </summary>
        /// <param name="gerarParcelasContract">Informações necessárias para gerar as parcelas do plano de pagamento</param>
        public PlanoPagamentoOrcamentoContract GerarParcelasPlanoPagamento(GerarParcelasContract gerarParcelasContract)
        {
            // The quote is loaded and the instalments generated inside the delegate, so both steps
            // run under FluentExecution rather than directly in this method.
            Func<ITransformable> funcao = () =>
            {
                Orcamento orcamento = Orcamento.Obter(gerarParcelasContract.IdentificadorOrcamento);
                orcamento.GerarParcelasPlanoPagamento(gerarParcelasContract);

                return orcamento;
            };

            // FluentExecution turns the ITransformable returned by the delegate into the result
            // contract.
            return FluentExecution<PlanoPagamentoOrcamentoContract>.Execute(funcao);
        }

        /// <summary>
        /// Recupera todas as carências da parcela do Plano de Pagamento do Orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoParcela">Identificador da Parcela no Orçamento</param>
        public IList<CarenciaParcelaPlanoPagamentoContract> ListarCarenciasParcelaPlanoPagamento(string identificadorOrcamento, int codigoParcela)
        {
            IList<ItemPlanoPagamentoOrcamento.CarenciaParcelaPlanoPagamento> carenciasParcela =
                Orcamento.Obter(identificadorOrcamento).ListarCarenciasParcelaPlanoPagamento(codigoParcela);

            // A null list from the quote passes through as null; only a non-null list is
            // transformed.
            return carenciasParcela?.TransformList<CarenciaParcelaPlanoPagamentoContract>();
        }

        /// <summary>
        /// Recupera todas as parcelas do Plano de Pagamento do Orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="codigoPlanoPagamento">Identificador do Plano de Pagamento</param>
        public IList<ParcelaPlanoPagamentoContract> ListarParcelasPlanoPagamento(string identificadorOrcamento, int codigoPlanoPagamento)
        {
            IList<ItemPlanoPagamentoOrcamento.ParcelaPlanoPagamento> parcelasPlanoPagamento =
                Orcamento.Obter(identificadorOrcamento).ListarParcelasPlanoPagamento(codigoPlanoPagamento);

            return parcelasPlanoPagamento?.TransformList<ParcelaPlanoPagamentoContract>();
        }

        /// <summary>
        /// Recupera todos os Planos de Pagamento do Orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        public IList<PlanoPagamentoContract> ListarPlanosPagamento(string identificadorOrcamento)
        {
            IList<ItemPlanoPagamentoOrcamento.PlanoPagamento> planosPagamento =
                Orcamento.Obter(identificadorOrcamento).ListarPlanosPagamento();

            return planosPagamento?.TransformList<PlanoPagamentoContract>();
        }

        /// <summary>
        /// Obtém todos os tipos de documentos de entrada para o Plano de Pagamento do Orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        /// <param name="oidPlanoPagamento">Identificador do Plano de Pagamento</param>
        public IList<TipoDocumentoContract> ListarTiposDocumentoEntrada(string identificadorOrcamento, int oidPlanoPagamento = 0)
        {
            IList<GalraRo.Entidades.Financeiro.TipoDocumento> tiposDocumentoEntrada =
                Orcamento.Obter(identificadorOrcamento).ListarTiposDocumentoEntrada(oidPlanoPagamento);

            return tiposDocumentoEntrada?.TransformList<TipoDocumentoContract>();
        }

        /// <summary>
        /// Obtém o documento do Plano de Pagamento do Orçamento
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        public DocumentoPlanoPagamentoContract ObterDocumentoPlanoPagamento(string identificadorOrcamento)
        {
            var documento = Orcamento.Obter(identificadorOrcamento).ObterDocumentoPlanoPagamento();

            // A quote without a plan document yields null to the caller rather than an empty
            // contract.
            return documento != null ? documento.Transform<DocumentoPlanoPagamentoContract>() : null;
        }

        /// <summary>
        /// Recupera o plano de pagamento do orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        public PlanoPagamentoOrcamentoContract ObterPlanoPagamento(string identificadorOrcamento)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);        
            // The base contract comes from the quote first; the lists below are filled in on that
            // same instance, so this transform must run before them.
            var planoPagamentoContract = orcamento.Transform<PlanoPagamentoOrcamentoContract>();
            
            // The available plans are always listed, whether or not a plan is chosen, so the
            // caller can show the choices with the current state.
            planoPagamentoContract.PlanosPagamento = orcamento.ListarPlanosPagamento()?.TransformList<PlanoPagamentoContract>();
            
            //Carrega as parcelas do orçamento
            if (planoPagamentoContract.CodigoPlanoPagamento.HasValue && planoPagamentoContract.CodigoPlanoPagamento.Value > 7)
            {
                planoPagamentoContract.ParcelasPlanoPagamento = orcamento
                    .ListarParcelasPlanoPagamento(planoPagamentoContract.CodigoPlanoPagamento.Value)
                    ?.TransformList<ParcelaPlanoPagamentoContract>();
            }

            //Carrega carencia da parcela atualmente selecionado
            if (planoPagamentoContract.CodigoParcela.HasValue && planoPagamentoContract.CodigoParcela.Value > 7)
            {
                planoPagamentoContract.Carencias =  orcamento
                    .ListarCarenciasParcelaPlanoPagamento(planoPagamentoContract.CodigoParcela.Value)
                    ?.TransformList<CarenciaParcelaPlanoPagamentoContract>();
            }

            //Carrega tipos de pagamento de entrada
            if (planoPagamentoContract.ComEntrada)
            {
                planoPagamentoContract.TiposDocumentoEntrada = orcamento.ListarTiposDocumentoEntrada()
                    ?.TransformList<TipoDocumentoContract>();
            }
            
            return planoPagamentoContract;
        }

        /// <summary>
        /// Verifica se existe um plano de pagamento carregado no orçamento.
        /// </summary>
        /// <param name="identificadorOrcamento">Identificador do orçamento</param>
        public bool ExistePlanoPagamento(string identificadorOrcamento)
        {
            Orcamento orcamento = Orcamento.Obter(identificadorOrcamento);
            // The whole plan contract is built only to read CodigoPlanoPagamento from it.
            var planoPagamentoContract = orcamento.Transform<PlanoPagamentoOrcamentoContract>();

            // A missing plan code counts as 0, so both null and any value of 0 or less report no
            // plan.
            return planoPagamentoContract.CodigoPlanoPagamento.GetValueOrDefault() > 0;
        }
    }
}
