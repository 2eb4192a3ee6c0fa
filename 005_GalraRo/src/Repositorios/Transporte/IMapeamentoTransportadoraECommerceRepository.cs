/*
 * Declares a paged query of carrier-to-e-commerce mappings driven by a filter contract.
 */
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Entities.Transporte;
using GalraRo.Transporte.Contratos;
using GalraRo.Data;
using GalraRo.Core;

namespace GalraRo.Repositorios.Transporte
{
    [ObjectMap("MapeamentoTransportadoraECommerceRepository")]
    public interface IMapeamentoTransportadoraECommerceRepository : IRepositoryBase<MapeamentoTransportadoraECommerce>
    {
        /// <summary>
        /// All filtering and paging come from FiltrosMapeamentoTransportadoraECommerceaContract,
        /// since there are no separate paging arguments.
        /// </summary>
        PageMessage<MapeamentoTransportadoraECommerce> ObterMapeamentoTransportadoraECommerce (FiltrosMapeamentoTransportadoraECommerceaContract filtro);
    }
}
