using GalraRo.Core.Exceptions;
using GalraRo.Domain.Orcamento.Entities.Compra;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Compra;

using GalraRo.Spring.Data.NHibernate;
using Spring.Transaction.Interceptor;
using System.Data;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Compra
{
    public class ItemPedidoCompraRepository : RepositoryBase<ItemPedidoCompra>, IItemPedidoCompraRepository
    {
        /// <summary>
        /// Pesquisa mediante o numero do pedido de compra e codigo do produto
        /// </summary>
        /// <param name="numeroPedidoCompra">Informe o numero do pedido de compra</param>
        /// <param name="codigoProduto">Informe o codigo do produto</param>
        /// <returns>Retorna o item do pedido de compra encontrado</returns>
        public ItemPedidoCompra Get(int numeroPedidoCompra, string codigoProduto)
        {
            // Both keys are required; missing ones throw instead of widening the search.
            if (numeroPedidoCompra <= 0)
                throw new DomainLayerException("ItemPedidoCompra - Número do Pedido de compra não foi informado");
            if(string.IsNullOrEmpty(codigoProduto))
                throw new DomainLayerException("ItemPedidoCompra - Código do produto não foi informado");

            var resultado = Session.QueryOver<ItemPedidoCompra>()
                .Where(x => x.NumeroPedido == numeroPedidoCompra)
                .Where(x => x.CodigoProduto == codigoProduto)
                .List();

            // More than one match for the pair is treated as a data error, not resolved by picking
            // one.
            if (resultado.Count > 1)
                throw new DomainLayerException($"ItemPedidoCompra - Pesquisa retornou mais de um registro para numeroPedidoCompra={numeroPedidoCompra} e codigoProduto={codigoProduto}");

            // Returns null when no item matches.
            return resultado.FirstOrDefault();
        }


        /// <summary>
        /// Atualiza o campo quantidade recebida na tabela ItemForCad
        /// </summary>
        /// <param name="idItemPedido">Identificação do item</param>
        /// <param name="quantidadeRecebida">quantidade recebida</param>
        /// <returns></returns>
        [Transaction(IsolationLevel.ReadUncommitted)]
        public bool AtualizarCampoQuantidadeRecebida(int idItemPedido, decimal quantidadeRecebida)
        {            
            // Raw SQL sets quantRec directly, bypassing any loaded entity, so an ItemPedidoCompra
            // already in the session keeps its old value.
            var retorno = Session.CreateSQLQuery(@"Update ITEMFORCAD Set quantRec = :quantidadeRecebida where ID =:idItemPedido")
                        .SetInt32("idItemPedido", idItemPedido)
                        .SetDecimal("quantidadeRecebida", quantidadeRecebida)
                        .UniqueResult();
            // Always returns true, even when no row has that ID.
            return true;
        }

    }
}
