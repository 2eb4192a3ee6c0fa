namespace GalraRo.Empresa.Servicos
{
    using GalraRo.Core;
    using GalraRo.Empresa.Contratos;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Contrato para os serviços de concorrente.
    /// </summary>
    [ObjectMap("ConcorrenteService")]
    [ServiceContract]
    public interface IConcorrenteService
    {
        /// <summary>
        /// Lista os concorrentes
        /// </summary>
        /// <returns>Lista de concorrentes</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<ConcorrenteContract> ListarConcorrentes();
    }
}
