namespace GalraRo.Empresa.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Empresa.Contratos;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Contrato para os serviços de filial.
    /// </summary>
    [ObjectMap("FilialService")]
    [ServiceContract]
    public interface IFilialService
    {
        /// <summary>
        /// Lista as filiais.
        /// </summary>
        /// <returns>Lista de filiais</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<FilialContract> ListarFiliais();

        /// <summary>
        /// Lista os dados básicos da filial
        /// </summary>
        /// <returns>Dados básicos da filial (Código filial, Código CNPJ e Nome filial)</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<FilialDadosBasicosContract> ListarFiliaisDadosBasicos();

        /// <summary>
        /// Lista as filiais para o orçamento.
        /// </summary>
        /// <returns>Lista de Filiais para Orçamento.</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<FilialContract> ListarFiliaisOrcamento();

        /// <summary>
        /// Obtém as configurações de operação da filial
        /// </summary>
        /// <param name="codigoFilial">Código da filial</param>
        /// <returns>Retorna a configuração de uma filial</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        ConfiguracaoFilialContract ObterConfiguracao(string codigoFilial);

        /// <summary>
        /// Obter Filial.
        /// </summary>
        /// <param name="oidFilial">Código da Filial</param>
        /// <returns>Filial<see cref="FilialContract"/></returns> 
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        FilialContract ObterFilial(int oidFilial);

        /// <summary>
        /// Obtem Filial pelo Codigo Filial
        /// </summary>
        /// <param name="codigoFilial">Código Filial</param>
        /// <returns>Filial<see cref="FilialContract"/></returns> 
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        FilialContract ObterFilialPeloCodigoFilial(string codigoFilial);

        /// <summary>
        /// Salva as configurações de operação da filial
        /// </summary>
        /// <param name="configuracaoFilial">Configuração da filial</param>
        /// <returns>Retorna a configuração de filial</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        ConfiguracaoFilialContract SalvarConfiguracao(ConfiguracaoFilialContract configuracaoFilial);

        /// <summary>
        /// Obtém a lista de filiais que o usuário tem acesso e não efetuou nenhuma ordem de compra.
        /// </summary>
        /// <param name="usuarioId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IEnumerable<FilialContract> ObterFiliaisParaOrdemDeCompra(Int32 usuarioId);

        /// <summary>
        /// Obtem lista de filiais para transferência, o destino deve ser diferente da do próprio orçamento
        /// </summary>
        /// <param name="codigoFilialOrcamento">Código de filial existente na tabela de relacionamento</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<FilialContract> ListarFiliaisDestinoTransferencia(string codigoFilialOrcamento);

        /// <summary>
        /// Obtem o parâmetro TRABALHA_EXPEDICAO_EXPRESSA_MODALIDADES da filial informada
        /// </summary>
        /// <param name="codigoFilial">código da filial</param>
        /// <returns>string com as modalidades expedição expressa</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        string obterParametroTRABALHA_EXPEDICAO_EXPRESSA_MODALIDADES(string codigoFilial);
    }
}
