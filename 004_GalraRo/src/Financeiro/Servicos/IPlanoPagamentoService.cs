namespace GalraRo.Financeiro.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Domain.Orcamento.Contracts.Comum;
    using GalraRo.Financeiro.Contratos;
    using GalraRo.Financeiro.Contratos.Parcelamento;
    using GalraRo.Web;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Interface do serviço de plano de pagamento.
    /// </summary>
    [ObjectMap("PlanoPagamentoService")]
    [ServiceContract]
    public interface IPlanoPagamentoService
    {
        /// <summary>
        /// Lista as carências da parcela de um plano pagamento
        /// </summary>
        /// <param name="codigoParcela"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<CarenciaParcelaPlanoPagamentoContract> ListarCarenciasParcelaPlanoPagamento(int codigoParcela);

        /// <summary>
        /// Lista as parcelas de um plano pagamento
        /// </summary>
        /// <param name="codigoPlanoPagamento"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<ParcelaPlanoPagamentoContract> ListarParcelasPlanoPagamento(int codigoPlanoPagamento);

        /// <summary>
        /// Lista os planos pagamento 
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<PlanoPagamentoContract> ListarPlanosPagamento();

        /// <summary>
        /// Obtém os planos de pagamento que atendem ao filtro.
        /// </summary>
        /// <param name="oidFilial">Código da filial</param>
        /// <param name="somenteFinanciamentoProprio">Informa se retorna os planos que trabalham com financiamento</param>
        /// <param name="somenteValidos">Informa se retorna somente os planos válidos</param>
        /// <param name="oidPlanoPagamento">Código do plano de pagamento</param>
        /// <param name="numeroDeParcelas">Número de parcelas</param>
        /// <param name="diasDeCarencia">Quantidade de dias de carência entre as parcelas do plano</param>
        /// <returns>Lista de <n>PlanoDePagamentoContract</n> </returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<PlanoDePagamentoContract> Obter(
            int? oidFilial = null
            , bool? somenteFinanciamentoProprio = false
            , bool? somenteValidos = true
            , int? oidPlanoPagamento = null
            , int? numeroDeParcelas = null
            , int? diasDeCarencia = null);

        /// <summary>
        /// Simular o financiamento de um determinado cadastro com as parcelas face a taxa do banco cadastrado.
        /// </summary>
        /// <param name="simularFinanciamento">Objeto que compõe as informções necessárias para simular as parcelas.</param>
        /// <returns>
        /// Informa o valor de cada parcela calculado.
        /// </returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        SimularFinanciamentoContract SimularFinanciamento(SimularFinanciamentoContract simularFinanciamento);

        /// <summary>
        /// Obter o mapeamento entre os planos de pagamentos existentes ERP x ECommerce
        /// </summary>
        /// <param name="filtro">objeto que contém as propriedades a serem filtradas para a busca de resultado</param>
        /// <returns>Resultado com status e mensagem customizada indicando que a consulta foi realizada com sucesso, acompanhado da lista de mapeamentos x
        /// Resultado com status e mensagem customizada indicando que a consulta não ocorreu com sucesso, com objeto mapeamentos nulos</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        Result<IList<MapeamentoPlanoDePagamentoECommerceContract>> ObterMapeamentoPlanoPagamentoECommerce(FiltroPlanoDePagamentoECommerceContract filtro);
                
        /// <summary>
        /// Obter o mapeamento entre os métodos existentes ERP x ECommerce
        /// </summary>
        /// <param name="idMercadoERP">id da alçada do mercado ao qual pertence o pedido</param>
        /// <returns>Resultado com status e mensagem customizada indicando que a consulta foi realizada com sucesso, acompanhado do pedido com seu método
        /// Resultado com status e mensagem customizada indicando que a consulta não ocorreu com sucesso, com objeto do pedido nulos</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        Result<MetodoMapeamentoDocumentoECommerceContract> ObterMetodoMapeamentoDocumentoECommerce(int idMercadoERP);
    }
}
