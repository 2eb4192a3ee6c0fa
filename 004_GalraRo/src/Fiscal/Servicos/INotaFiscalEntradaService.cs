namespace GalraRo.Fiscal.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Fiscal.Contratos.NotaFiscal;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraRo.Domain.Orcamento.Contracts.Comum;
    using GalraRo.Fiscal.Contratos.NotaFiscal.Entrada;
    using GalraRo.Core.Services.Exceptions;
    using GalraRo.Integracao.Contratos;

    /// <summary>
    /// Contrato para os serviços de nota fiscal de entrada
    /// </summary>
    [ObjectMap("NotaFiscalEntradaService")]
    [ServiceContract]
    public interface INotaFiscalEntradaService
    {
        /// <summary>
        /// Busca as notas de entrada de devolução de um determinado pedido de venda
        /// </summary>
        /// <param name="numeroPedido">Numero do pedido</param>
        /// <returns>Lista de notas</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<NotaFiscalDevolucaoPedidoContract> ListarNotaFiscalDevolucaoPedido(int numeroPedido);

        /// <summary>
        /// Buscar as contas a pagar da nota fiscal de entrada
        /// </summary>
        /// <param name="codigoNotaFiscal">Código da nota fiscal de entrada</param>
        /// <returns>Lista de contas a pagar</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ContaPagarNotaFiscalEntradaContract> ListarContasPagar(int codigoNotaFiscal);

        /// <summary>
        /// Buscar as contas a pagar de créditos da nota fiscal de entrada
        /// </summary>
        /// <param name="codigoNotaFiscal">Código da nota fiscal de entrada</param>
        /// <returns>Lista de contas a pagar de créditos</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ContaPagarNotaFiscalEntradaContract> ListarCreditoDevolucao(int codigoNotaFiscal);

        /// <summary>
        /// Buscar os itens da nota fiscal de entrada
        /// </summary>
        /// <param name="codigoNotaFiscal">Código da nota fiscal de entrada</param>
        /// <returns>Lista dos itens</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<ItemNotaFiscalEntradaContract> ListarItens(int codigoNotaFiscal);

        /// <summary>
        /// Busca as notas de entrada de devolução de um determinado pedido de venda
        /// </summary>
        /// <param name="numeroPedido">Numero do pedido</param>
        /// <returns>Lista de notas</returns>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<NotaFiscalEntradaContract> ListarNotasDevolucaoPedido(int numeroPedido);


        /// <summary>
        ///     Listar nota de entrada com integração
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        PageMessage<NotaFiscalEntradaIntegracaoContract> ListarNotaComIntegracao(FiltroNotaFiscalEntradaIntegracaoContract filtros);

        /// <summary>
        ///     Listar nota de entrada com integração agrupando os produtos
        /// </summary>
        /// <returns></returns>
        PageMessage<NotaFiscalEntradaIntegracaoProdutoAgrupadoContract> ListarNotaComIntegracaoAgrupandoProdutos(FiltroNotaFiscalEntradaIntegracaoContract filtros);

        /// <summary>
        /// Grava a NF e baixa o pedido, 
        /// ou retorna nota para correção de pedido internacional
        /// ou retorna nota para conferencia cega
        /// </summary>
        /// <param name="notaGerar"></param>
        /// <returns></returns>
        NotaFiscalEntradaComItensContract GerarNFRetornoMercadoriaDepositoSimplificada(GerarNFRetornoMercadoriaDepositoSimplificadaContract notaGerar);

        /// <summary>
        /// Atualizar o estoque do deposito após emissão da Nota Fiscal
        /// </summary>
        /// <param name="numeroOrdem">Número da Ordem</param>
        bool AtualizarEstoqueDeposito(int numeroOrdem);
    }
}
