using GalraRo.Core;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.TransacaoPedidoEcommerce;
using GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Entities.Venda;
using GalraRo.Repositorios.Venda;
using GalraRo.Spring.Data;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraRo.Venda.Servicos
{
    /// <summary>
    /// A new instance is created per call, so no state is kept between requests.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Any, InstanceContextMode = InstanceContextMode.PerCall)]
    public class TransacaoPedidoEcommerceService : ITransacaoPedidoEcommerceService
    {
        /// <summary>
        /// Returns the order's e-commerce transactions mapped to contracts. An order with no
        /// transactions gives whatever the repository returns for no rows, transformed the same
        /// way.
        /// </summary>
        public IList<TransacaoPedidoEcommerceContract> BuscarPorPedido(int numeroPedido)
        {
            var repository = DomainBaseRepository<TransacaoPedidoEcommerce, ITransacaoPedidoEcommerceRepository>.Repository;
            var entities = repository.BuscarPorPedido(numeroPedido);
            var contracts = entities.TransformList<TransacaoPedidoEcommerceContract>();
            return contracts;
        }
    }
}
