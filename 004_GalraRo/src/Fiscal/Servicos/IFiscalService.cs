namespace GalraRo.Fiscal.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Domain.Orcamento.Contracts.Fiscal;
    using GalraRo.Empresa.Contratos;
    using GalraRo.Financeiro.Contratos;
    using GalraRo.Financeiro.Contratos.Parcelamento;
    using GalraRo.Fiscal.Contratos;
    using GalraRo.Fiscal.Contratos.NotaFiscal;
    using GalraRo.Produto.Contratos;
    using GalraRo.Produto.Contratos.Preco;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Contrato para os serviços de fiscal
    /// </summary>
    [ObjectMap("FiscalService")]
    [ServiceContract]
    public interface IFiscalService
    {
        /// <summary>
        ///  Obtém as classificações fiscais de acordo com o filtro.
        /// </summary>
        /// <param name="filtros">Informações de filtro para obtenção da lista de classificações fiscais.</param>
        /// <returns>Retorna a lista de classificações fiscais</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<ClassificacaoFiscalContract> ListarClassificacoes(FiltrosListarClassificacoesFiscaisContract filtros);

        /// <summary>
        /// Obtém a lista de mensagem fiscal contidas na classificação fiscal.
        /// </summary>
        /// <returns>Retorna a lista de mensagens fiscal.</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<MensagemFiscalContract> ListarMensagemFiscal();

        /// <summary>
        /// Salva uma classificação fiscal e suas mensagens.
        /// </summary>
        /// <param name="contract">Informações da classificação fiscal a ser salva.</param>
        /// <returns>Retorna verdadeiro ou falso informando se salvou com sucesso.</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        bool SalvarClassificacaoFiscal(ClassificacaoFiscalContract contract);

        /// <summary>
        /// Obter as notas fiscais cuja a GNRE ainda não emitiu
        /// </summary>
        /// <param name="filiais">Lista de filiais de emissão da nota fiscal</param>
        /// <returns>Lista de Notas</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<NotaFiscalEletronicaContract> ObterNotasFiscaisParaEmitirGuia(string[] filiais);

        /// <summary>
        /// Obter o XML da nota para emitir a GNRE
        /// </summary>
        /// <param name="codigoNotaFiscal">Código da nota fiscal</param>
        /// <returns>XML para a emissão da guia</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        NotaFiscalEletronicaXMLContract ObterXMLParaEmitirGuia(int codigoNotaFiscal);

        /// <summary>
        /// Lista os codigo de produto da nota fiscal que tem produtos que app se enquadre na regra da GNRE
        /// </summary>
        /// <param name="codigoNota">Código da nota fiscal</param>
        /// <returns>Lista dos códigos dos produtos</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<int?> ObterCodigoProdutoNotaGNRE(int codigoNota);

        /// <summary>
        /// Grava o nome do arquivo da GNRE na nota fiscal
        /// </summary>
        /// <param name="recibo">Nome do arquivo da GNRE</param>
        /// <param name="codigoNotaFiscal">Código da nota fiscal</param>
        /// <param name="emitiuiGNRe">Algum produto da nota é sujeito a emissao da GNRE</param>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        void GravarReciboGNRE(string recibo, int codigoNotaFiscal, bool emitiuiGNRe);

        /// <summary>
        /// Enfileira a nota fiscal de atacado/varejo
        /// </summary>
        /// <param name="contract"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        FilaNfAtacadoVarejoContract EnfileirarNfAtacadoVarejo(FilaNfAtacadoVarejoContract contract);
    }
}
