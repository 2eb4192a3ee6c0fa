/*
 * Declares the repository contract for exit note fiscal items. It covers a last-purchases query
 * built from a filter contract, lookup by id, a note's items for routing integration, reads of one
 * product within a note, a stock field update and product codes for GNRE.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal.Saida;
using GalraRo.Fiscal.Contratos;
using GalraRo.Fiscal.Contratos.NotaFiscal;
using GalraRo.Fiscal.Contratos.NotaFiscal.Saida;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Saida
{
    [ObjectMap("ItemNotaFiscalSaidaRepository")]
    public interface IItemNotaFiscalSaidaRepository : IRepositoryBase<ItemNotaFiscalSaida>
    {
        IList<UltimaCompraContract> UltimasComprasProduto(FiltrosUltimaCompraContract filtros);
        ItemNotaFiscalSaida ObterPorId(int id);
        IList<ItemNotaFiscalIntegracaoContract> ObterItensNotaFiscalSaidaIntegracaoRoteirizacao(int numeroOrdem);

        /// <summary>
        /// itemPedido is nullable here but required in ObterQuantidadeItemNaNota; this method
        /// returns a string, not a quantity.
        /// </summary>
        string ObterPorCodigoProdutoItemPedido(int numord, string codigoProduto, int? itemPedido);

        decimal ObterQuantidadeItemNaNota(int numOrd, string codPro, int itemPedido);

        bool AtualizarCampoAtualizaEstoque(int idItemNota, int atualizaEstoque);

        /// <summary>
        /// The list element type is int?, so callers must allow for null entries.
        /// </summary>
        IList<int?> ObterCodigoProdutoNotaGNRE(int numOrd);
    }
}
