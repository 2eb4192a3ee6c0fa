/*
 * Declares the repository contract for entry note fiscal items. It offers lookups by id, a read of
 * entry conference data, the int ids linked to an item and note, and an update of the item's stock
 * field, passed as an int.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Fiscal.NotaFiscal.Entrada;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Fiscal.NotaFiscal.Entrada
{
    [ObjectMap("ItemNotaFiscalEntradaRepository")]
    public interface IItemNotaFiscalEntradaRepository : IRepositoryBase<ItemNotaFiscalEntrada>
    {
        IList<int> ObterIdItemCoranteNotaEntrada(int idItemNotaEntrada, int numeroOrdemNota);

        ItemNotaFiscalEntrada ObterDadosConferenciaEntrada(int idItemNota);

        ItemNotaFiscalEntrada ObterPeloId(int id);

        bool AtualizarCampoAtualizaEstoque(int idItemPedido, int atualizaEstoque);
    }
}
