namespace GalraRo.Comum.Servicos
{
    using GalraRo.Core;
    using GalraRo.Data.Pagging;
    using GalraRo.Domain.Orcamento.Contracts.Comum;
    using GalraRo.Web;
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// Serviço de Plataforma de E-Commerce
    /// </summary>
    [ObjectMap("PlataformaECommerceService")]
    [ServiceContract]
    public interface IPlataformaECommerceService
    {
        /// <summary>
        /// Obtém as configurações da plataforma e-Commerce
        /// </summary>
        /// <param name="contract">Filtro da configuração da platafaoma e-Commerce</param>
        /// <returns>Lista das configurações da platafaoma e-Commerce</returns>
        [OperationContract]
        [FaultContract(typeof(GalraRo.Core.Services.Exceptions.GenericFaultException))]
        Result<IList<PlataformaECommerceContract>> ObterConfiguracaoPlataformaECommerce(FiltroConfiguracaoPlataformaECommerceContract contract);
    }
}
