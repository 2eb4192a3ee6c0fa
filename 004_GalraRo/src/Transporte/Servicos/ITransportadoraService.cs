/*
 * Declares the WCF contract for carriers. It pages carriers for one platform and e-commerce
 * market, searches carriers by a filter contract, and pages carrier-to-e-commerce mappings. Each
 * operation declares GenericFaultException faults.
 */
using GalraRo.Core;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Data.Pagging;
using GalraRo.Transporte.Contratos;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Transporte.Servicos
{
    [ObjectMap("TransportadoraService")]
    [ServiceContract]
    public interface ITransportadoraService
    {
        /// <summary>
        /// The defaults here (null names, oidFilial 0, page 1, page size 0) exist only for direct
        /// C# callers, so WCF clients must send every argument. The contract does not fix what a
        /// page size of 0 selects.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<TransportadoraPorMercadoContract> ObterTransportadorasPorMercado(int oidPlataforma, int idMercadoEcommerce, string nomeTransportadoraNoIntegrador = null, string codigoTransportadoraNoERP = null, int oidFilial = 0, int numeroPagina = 1, int tamanhoPagina = 0);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        IList<TransportadoraContract> ObterTransportadoras(FiltrosPesquisaTransportadoraContract filtro);

        [OperationContract]
        [FaultContract(typeof(GenericFaultException))]
        PageMessage<MapeamentoTransportadoraECommerceContract> ObterMapeamentoTransportadoraECommerce(FiltrosMapeamentoTransportadoraECommerceaContract filtro);
    }
}
