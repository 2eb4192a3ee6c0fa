namespace GalraRo.Financeiro.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraRo.Domain.Orcamento.Contracts.Integracao;
    using GalraRo.Financeiro.Contratos;

    /// <summary>
    /// Contrato para os serviços de Conta a Pagar.
    /// </summary>
    [ObjectMap("ContaPagarService")]
    [ServiceContract]
    public interface IContaPagarService
    {
        /// <summary>
        /// Gerar Antecipação de Ordem de Pagamento
        /// </summary>
        /// <param name="antecipacaoFiltro">Filtro passado para mandar na requisição os dados do Conta Pagar</param>
        /// <returns>Retorna o objeto de retorno da requisição do AntecipaCapa</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        RetornoAntecipationPaymentOrderCapaContract GerarAntecipacaoOrdemPagamento(AntecipationPaymentOrderCapaContract antecipacaoFiltro);
        
        /// <summary>
        /// Lista itens Invoices do AntecipaCapa
        /// </summary>
        /// <param name="idComprador">Id do comprador é obtido do Aurora</param>
        /// <param name="dataInicialAlteracao">Data inicial</param>
        /// <param name="dataFinalAlteracao">Data final</param>
        /// <param name="cpfCnpjFornecedor">CPF ou CNPJ do fornecedor</param>
        /// <param name="idFornecedor">Id do fornecedor</param>
        /// <param name="idDocumentoOrigemPagar">Número do pagamento</param>
        /// <param name="pagina">Informa a página</param>
        /// <param name="tamanhoPagina">Tamanho da página</param>
        /// <returns>Lista retornada das Invoices</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<InvoiceCapaAntecipaContract> ListarInvoicesAntecipa(int idComprador, DateTime dataInicialAlteracao, DateTime dataFinalAlteracao, string cpfCnpjFornecedor = "", int idFornecedor = 0, int idDocumentoOrigemPagar = 0, int pagina = 1, int tamanhoPagina = 0);
        
        /// <summary>
        /// Reverses an advance payment order made through the same integration as
        /// GerarAntecipacaoOrdemPagamento. It takes the reversal request contract and returns that
        /// integration's reply contract. Keep the request and reply contract types in step with the
        /// advance payment pair used by GerarAntecipacaoOrdemPagamento.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        RetornoRevertAntecipationPaymentOrderCapaContract EstornarAntecipacaoPagamentoIntegracaoAntecipa(RevertAntecipationPaymentOrderCapaContract estornoAntecipacao);
    }
}
