/*
 * Lists the batch reservations made for one order item, identified by its code. An item with no
 * reservations yields an empty list, not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Repositorios.Produto.Lote;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Produto.Repositorios.Lote
{
	public class ReservaLoteProdutoRepository : RepositoryBase<ReservaLoteProduto>, IReservaLoteProdutoRepository
	{
		public IEnumerable<ReservaLoteProduto> ObterReservaLotePorItemPedido(Int32 itemPedidoCodigo)
		{
			ReservaLoteProduto reservaLoteProdutoAlias = null;

			return Session.QueryOver(() => reservaLoteProdutoAlias)
				.Where(() => reservaLoteProdutoAlias.ItemPedido.Codigo == itemPedidoCodigo)
				.List();
		}
	}
}
