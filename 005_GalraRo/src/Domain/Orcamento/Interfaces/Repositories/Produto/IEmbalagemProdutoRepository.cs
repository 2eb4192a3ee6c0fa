/*
 * Declares the repository contract for product packaging, adding a list of EmbalagemProduto
 * entries for one product code.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Produto
{
    [ObjectMap("EmbalagemProdutoRepository")]
    public interface IEmbalagemProdutoRepository : IRepositoryBase<EmbalagemProduto>
    {
        IList<EmbalagemProduto> ObterEmbalagensProduto(string codigo);
    }
}
