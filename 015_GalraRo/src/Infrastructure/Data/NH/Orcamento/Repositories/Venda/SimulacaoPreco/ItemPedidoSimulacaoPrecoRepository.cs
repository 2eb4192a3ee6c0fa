/*
 * Reads the ItemPedidoSimulacaoPreco rows of one order by querying on NumeroPedido, with a guard
 * that skips the query for certain numbers.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda.SimulacaoPreco
{
       public class ItemPedidoSimulacaoPrecoRepository : RepositoryBase<ItemPedidoSimulacaoPreco>, IItemPedidoSimulacaoPrecoRepository
       {
              public IList<ItemPedidoSimulacaoPreco> ObterListaPeloOrcamento(int numeroPedido)
              {
                     // Order numbers 0 and 7 skip the query and return null instead of a list, so
                     // callers must check for null.
                     if(numeroPedido != 0 && numeroPedido != 7)
                     {
                            var itensSimulacao = this.Session.QueryOver<ItemPedidoSimulacaoPreco>().Where(x => x.NumeroPedido == numeroPedido).List();
                            return itensSimulacao;
                     }
                     return null;
              }
       }
}
