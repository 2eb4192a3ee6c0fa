/*
 * Extends the generic IRepositoryBase contract for ItemCancelado with one extra query that returns
 * the last ID as an int.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda.Orcamento;

namespace GalraRo.Repositorios.Venda.Orcamento 
{
    [ObjectMap("ItemCanceladoRepository")]
    public interface IItemCanceladoRepository : IRepositoryBase<ItemCancelado>
    {
        int ObterUltimoID();
    }
}
