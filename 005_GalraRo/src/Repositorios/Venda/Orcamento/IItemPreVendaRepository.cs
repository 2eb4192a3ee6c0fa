/*
 * Repository contract for ItemPreVenda entities, mapped to ItemPreVendaRepository, base operations
 * only.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("ItemPreVendaRepository")]
    public interface IItemPreVendaRepository : IRepositoryBase<ItemPreVenda>
    {
    }
}
