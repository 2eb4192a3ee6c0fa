/*
 * Declares lookups of LotePromocao by product and internal lot, with or without a promotion code.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Core;

namespace GalraRo.Repositorios.Produto.Lote
{
    [ObjectMap("LotePromocaoRepository")]
    public interface ILotePromocaoRepository : IRepositoryBase<LotePromocao>
    {
        LotePromocao Obter(string codigoProduto, string loteInterno);
        /// <summary>
        /// Adding codigoPromocao narrows the lookup when a product and lot may appear in more than
        /// one promotion.
        /// </summary>
        LotePromocao Obter(int codigoPromocao, string codigoProduto, string loteInterno);
    }
}
