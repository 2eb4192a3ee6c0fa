namespace GalraRo.Financeiro.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Financeiro.Contratos;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// The C# default of somenteUtilizadoNaVenda (true) applies only to callers compiled against
    /// this interface. A WCF client must send the value itself, and a null it sends stays null.
    /// </summary>
    [ObjectMap("TipoDeDocumentoService")]
    [ServiceContract]
    public interface ITipoDeDocumentoService
    {
        /// <summary>
        /// Obtém forma de pagamento e tipo de documento.
        /// </summary>
        /// <param name="oidTipo">Código do tipo</param>
        /// <returns>Lista de tipos de documentos</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        IList<TipoDocumentoContract> Obter(int oidTipo, bool? somenteUtilizadoNaVenda = true);
    }
}
