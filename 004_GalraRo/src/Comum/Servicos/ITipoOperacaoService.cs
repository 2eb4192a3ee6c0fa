namespace GalraRo.Comum.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GalraRo.Domain.Orcamento.Contracts.Comum;

    using GalraRo.Comum.Contratos;

    /// <summary>
    /// Assinatura dos serviços do tipo de operação
    /// </summary>
    [ObjectMap("TipoOperacaoService")]
    [ServiceContract]
    public interface ITipoOperacaoService
    {
        /// <summary>
        /// Lista paginada dos tipos de operação
        /// </summary>
        /// <param name="filtro">Filtro com os parametros</param>
        /// <returns>Pagina com os tipos de operação</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<TipoOperacaoContract> Listar(FiltroTpOContract filtro);

        /// <summary>
        /// Lista dos tipos de operação por atributo
        /// </summary>
        /// <param name="atributo">atributo a ser considerado para resgatar os tipos de operação</param>
        /// <returns>Lista com os tipos de operação</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<TipoOperacaoContract> ListarPorAtributo(string atributo);

        /// <summary>
        /// Obtém as regras tributácia de integração conforme o tipo de operação.
        /// </summary>
        /// <param name="oidTPO">Oid do Tipo de Operação Fiscal</param>
        /// <param name="oidTPOIntegracao">Oid do Tipo de Operação Origem (Nota Fiscal de Entrada).</param>
        /// <returns>Retorna CST_PIS, CST_COFINS, CST_IPI, CRT ,CFOP ,ALIQ_ICMSST70</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        string ObterIntegracao(int oidTPO, int oidTPOIntegracao);
    }
}
