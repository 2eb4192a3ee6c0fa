/*
 * Extends IRepositoryBase for ItemPedido with several kinds of operation: lookups by item code or
 * by order plus item id, paged purchase listings for a client, pending-item listings, remessa
 * number queries and a setter, and a clone-and-save operation. Several members take an order
 * number, named numeroPedido or numped, and return plain int values instead of entities.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Cliente.Contratos;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Venda;
using System;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ItemPedidoRepository")]
    public interface IItemPedidoRepository : IRepositoryBase<Entidades.Venda.ItemPedido>
    {
        /// <summary>
        /// somenteLeitura defaults to true when omitted.
        /// </summary>
        Entidades.Venda.ItemPedido Obter(int item, bool somenteLeitura = true);

        PageMessage<ItemPedidoContract> ListarComprasCliente(ListarComprasContract filtros);

        void AjustarInsertNoItemCliComplemento(int numeroPedido);

        int ObterNumeroProximoItem();

        IList<Entidades.Venda.ItemPedido> ListarPendentesEntregaPorClienteProdutos(int codigoCliente, IList<string> codigosProdutos);

        PageMessage<ItemPedidoContract> ListarUltimasComprasCliente(int codigoCliente, int tamanhoPagina);

        IEnumerable<Entidades.Venda.ItemPedido> ListarItensPendenteEstoque(int numeroPedido);

        int ItemPedidoEmTransito(int codigoItem);

        Entidades.Venda.ItemPedido ClonarEGravar(int codigoItem);

        /// <summary>
        /// The return type is a nullable DateTime, so callers must check for a missing value before
        /// using it.
        /// </summary>
        DateTime? ObterDataPrevistaOuDataMarcadaItem(int numeroOrcamento, int identificadorItem);

        /// <summary>
        /// This member and ObterNumeroUltimaRemessa both take only the order number;
        /// DefinirNovoNumeroRemessa below takes a number and one item id.
        /// </summary>
        int ObterNumeroProximaRemessa(int numped);
        int ObterNumeroUltimaRemessa(int numped);

        Entidades.Venda.ItemPedido ObterPorPedidoEIdItem(int numeroPedido, int idItem);

        void DefinirNovoNumeroRemessa(int numeroProximaremessa, int idItem);

        IEnumerable<Entidades.Venda.ItemPedido> ListarItensComErroDuplicidade(int idItem, int numeroPedido);
    }
}
