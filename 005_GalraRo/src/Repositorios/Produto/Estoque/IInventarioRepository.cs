/*
 * Declares an inventory lookup that finds one Inventario by product, branch, internal lot,
 * physical location description and a decimal reading, in addition to the generic IRepositoryBase
 * members.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Core;

namespace GalraRo.Repositorios.Produto.Estoque
{
    [ObjectMap("InventarioRepository")]
    public interface IInventarioRepository : IRepositoryBase<Inventario>
    {
        Inventario Obter(string codigoProduto, string codigoFilial, string loteInterno, string descricaoLocalFisico, decimal leitura);
    }
}
