/*
 * Declares a paged query that maps e-commerce markets to carriers.
 */
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Venda.Contratos.Orcamento.Transporte;
using GalraRo.Core;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("MapeamentoMercadoECommerceRepository")]
    public interface IMapeamentoMercadoECommerceRepository : IRepositoryBase<MapeamentoMercadoECommerce>
    {
        /// <summary>
        /// Only oidDadoAdicional and idMercadoEcommerce are required, and the other parameters
        /// default to empty strings, branch 0, page 1 and page size 0; what 0 means for the page
        /// size is not defined here.
        /// </summary>
        PageMessage<TransportadoraPorMercadoContract> ObterIntegracaoPorMercado(int oidDadoAdicional,
            int idMercadoEcommerce,
            string nomeTransportadoraNoIntegrador = "",
            string codigoTransportadoraNoERP = "",
            int oidFilial = 0,
            int numeroPagina = 1,
            int tamanhoPagina = 0);
    }
}
