using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Produto;
using System.Collections.Generic;

namespace GalraRo.Repositorios.Produto
{
    /// <summary>
    /// Suggested add-on products for an analysed product.
    /// </summary>
    [ObjectMap("ProdutoAgregadoSugeridoRepository")]
    public interface IProdutoAgregadoSugeridoRepository : IRepositoryBase<ProdutoAgregadoSugerido>
    {
        /// <summary>
        /// Metodo responsável por listar produtos agregado que a loja agregada sugere.
        /// </summary>
        /// <param name="codigoProdutoAnalisado">Código do produto</param>
        /// <returns>Listagem de produto agregado</returns>
        IList<ProdutoAgregadoSugerido> Listar(string codigoProdutoAnalisado);
    }
}
