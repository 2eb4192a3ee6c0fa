namespace GalraRo.Empresa.Servicos
{
    using GalraRo.Comum.Contratos;
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Empresa.Contratos;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Contrato para os serviços de deposito.
    /// </summary>
    [ObjectMap("DepositoService")]
    [ServiceContract]
    public interface IDepositoService
    {
        /// <summary>
        /// Lista os depositos de outras saidas
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<DepositoContract> ListarDepositosOutrasSaidas();
       
        /// <summary>
        /// Lista os depositos baseado nos parâmetros passados.
        /// </summary>
        /// <param name="filtros">Filtros para listagem de depósitos</param>
        /// <returns>Retorna a lista de depósitos através de um parâmetro de página <see cref="PageMessage"/>.</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        PageMessage<DepositoContract> Listar(PesquisaPadraoWMSContract filtros);
    }
}
