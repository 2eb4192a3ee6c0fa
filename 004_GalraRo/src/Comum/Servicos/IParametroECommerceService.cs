using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using System.Collections.Generic;
using System.ServiceModel;
using GalraRo.Web;

namespace GalraRo.Comum.Servicos
{
    /// <summary>
    /// The first operation takes a global-namespace filter type, written with the global:: prefix.
    /// The second takes a contract type from the domain namespace. These are two separate filter
    /// shapes.
    /// </summary>
    [ObjectMap("ParametroECommerceService")]
    [ServiceContract]
    public interface IParametroECommerceService
    {
        /// <summary>
        /// Método que retorna uma lista de parametros e-Commerce utilizado no site
        /// </summary>
        /// <param name="filtro">Contrato com o filtro</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<ParametroECommerceContract>> ObterParametrosECommerce(global::FiltroParametroECommerce filtro);

        /// <summary>
        /// Método que retorna uma lista de parâmetros ecommerce auxiliar do site
        /// </summary>
        /// <param name="filtro">Contrato com o filtro</param>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        Result<IList<ParametrizacaoEcommerceContract>> ObterParametrizacoesECommerce(FiltroParametrizacaoEcommerceContract filtro);
    }
}
