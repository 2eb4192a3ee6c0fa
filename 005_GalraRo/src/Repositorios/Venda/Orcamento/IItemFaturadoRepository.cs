/*
 * Extends IRepositoryBase for ItemFaturado with several lookups: by order item, by list number
 * plus product and movimentação key, by list number alone, and by order and item id for cargo
 * updates. It also adds two int queries.
 */
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.Faturamento;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ItemFaturadoRepository")]
    public interface IItemFaturadoRepository : IRepositoryBase<ItemFaturado>
    {
        int ObterNumeroCargaMontadaProduto(int codigoItem);

        /// <summary>
        /// somenteLeitura defaults to true here but to false in ObterPorItemPedido, so calls that
        /// omit it get different modes.
        /// </summary>
        ItemFaturado ObterPeloNumeroListaProduto(int numeroLista, string codigoProduto, string chaveMovimentacao,
                                                 bool somenteLeitura = true);

        ItemFaturado ObterPorItemPedido(int codigoItem, bool somenteLeitura = false);

        IEnumerable<ItemFaturado> ObterPorNumeroLista(int numeroLista);

        /// <summary>
        /// Busca item faturado para atualização de carga
        /// </summary>
        /// <returns> Item faturado </returns>
        ItemFaturado ObterItemFaturadoParaAtualizacaoCarga(int numeroPedido, int idItemPedido, bool somenteRoterizador = false);

        int ObterUltimoNumeroLista();
    }
}
