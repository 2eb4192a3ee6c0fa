namespace GalraRo.Financeiro.Servicos.Spec
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Financeiro.Comum.Contratos.AutorizacaoContasPagar;
    using System;
    using System.ServiceModel;

    /// <summary>
    /// interface serviço de Autorização de Contas a pagar
    /// </summary>
    [ObjectMap("AutorizacaoContasPagarService")]
    [ServiceContract]
    public interface IAutorizacaoContasPagarService
    {
        /// <summary>
        /// Consulta nota não autorizada
        /// </summary>
        /// <param name="dataInicial">Data inicial para consulta</param>
        /// <param name="dataFinal">Data final para consulta</param>
        /// <param name="codigoFornecedor">Código do fornecedor</param>
        /// <param name="oidFilial">Código da filial</param>
        /// <param name="pagina">página para consulta</param>
        /// <param name="tamanhoPagina">tamanho da página</param>
        /// <returns>dados da nota</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<GalraRo.Financeiro.Contratos.AutorizacaoNotaDeCompraContract> ConsultarNotaNaoAutorizada(DateTime? dataInicial, DateTime? dataFinal, int codigoFornecedor, int oidFilial, int pagina, int tamanhoPagina);

        /// <summary>
        /// Consulta fornecedores da nota compra
        /// </summary>
        /// <returns>lista com fornecedores autorizados</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<FornecedorContract> ConsultarFornecedoresNota();

        /// <summary>
        /// Consulta duplicata de uma nota
        /// </summary>
        /// <param name="idNotaFiscal">ID nota</param>
        /// <returns>dados da duplicata</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<DuplicataContract> ConsultarDuplicataNota(int idNotaFiscal);

        /// <summary>
        /// Consulta o arquivo da imagem de uma nota
        /// </summary>
        /// <param name="idNotaFiscal">id da nota</param>
        /// <returns>arquivo da imagem</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        byte[] ConsultarImagemNota(int idNotaFiscal);

        /// <summary>
        /// Consulta acompanhamento da nota
        /// </summary>
        /// <param name="idNotaFiscal">ID da nota</param>
        /// <param name="pagina">página para consulta</param>
        /// <param name="tamanhoPagina">tamanho da página para consulta</param>
        /// <returns>dados do acompanhamento</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<AcompanhamentoNotaContract> ConsultarAcompanhamentoNota(int idNotaFiscal, int pagina, int tamanhoPagina);

        /// <summary>
        /// Consulta notas que serão enviadas alerta
        /// </summary>
        /// <returns>lista de notas pendentes</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<NotaFiscalAlertaContract> ConsultarNotaEnvioAlerta();

        /// <summary>
        /// Consulta configuração de email
        /// </summary>
        /// <returns>dados de configuração</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        ConfiguracaoEmailContract ConsultarConfiguracaoEmail();

        /// <summary>
        /// Inserir acompanhamento de uma nota
        /// </summary>
        /// <param name="idNotaFiscal">id da nota</param>
        /// <param name="observacao">dados da observação</param>
        /// <returns>dados do acompanhamento da nota</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<AcompanhamentoNotaContract> InserirAcompanhamento(int idNotaFiscal, string observacao);

        /// <summary>
        /// Inserir acompanhamento de forma serviço
        /// </summary>
        /// <param name="idNotaFiscal">Id da nota</param>
        /// <param name="observacao">dados da observação</param>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void InserirAcompanhamentoServico(int idNotaFiscal, string observacao);

        /// <summary>
        /// Autorizar o pagamento da duplicata
        /// </summary>
        /// <param name="idNotaFiscal">Id da nota</param>
        /// <param name="quantVistosNecessarios">Quantidade de visto necessário para autorizar</param>
        /// <param name="quantAprovacaoNecessarios">quantidade de aprovação necessária para autorizar</param>
        /// <returns>resultado da autorização</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        string AutorizarPagamentoDuplicata(int idNotaFiscal, int quantVistosNecessarios, int quantAprovacaoNecessarios);

        /// <summary>
        /// Enviar alerta para senha de duplicatas
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void EnviarAlertaNotas();

        /// <summary>
        /// Validar configurações de email e mensagem
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void ValidarConfiguracao();
    }
}
