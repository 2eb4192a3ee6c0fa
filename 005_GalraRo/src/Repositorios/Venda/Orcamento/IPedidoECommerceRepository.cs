/*
 * Extends IRepositoryBase for PedidoECommerce with a paged, filtered search and an unpaged list of
 * PedidosNaoEncerradosContract for one platform oid.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Domain.Orcamento.Contracts.Comum;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Entidades.Venda.Orcamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("PedidoECommerceRepository")]
    public interface IPedidoECommerceRepository : IRepositoryBase<PedidoECommerce>
    {
        PageMessage<PedidoECommerce> ObterPedidoECommerce(FiltroPedidoECommerceContract filtros);

        IList<PedidosNaoEncerradosContract> ObterPedidosNaoEncerrados(int oidPlataforma);
    }
}
