/*
 * Declares lookups and a quantity update for EstoqueProdutoDeposito stock rows, keyed by product,
 * deposit and branch codes, on top of the generic IRepositoryBase members.
 */
using GalraRo.Data;
using GalraRo.Entidades.Produto.Estoque;
using GalraRo.Core;

namespace GalraRo.Repositorios.Produto.Estoque
{
    [ObjectMap("EstoqueProdutoDepositoRepository")]
    public interface IEstoqueProdutoDepositoRepository : IRepositoryBase<EstoqueProdutoDeposito>
    {
        EstoqueProdutoDeposito Obter(string codigoProduto, string codigoDeposito, string codigoFilial);

        /// <summary>
        /// Uses the same three-code key as Obter plus a double delta and returns void, so a caller
        /// that needs the resulting balance must read it back with Obter.
        /// </summary>
        void AtualizarQuantidade(string codigoProduto, string codigoDeposito, string codigoFilial, double quantidadeSomar);
    }
}
