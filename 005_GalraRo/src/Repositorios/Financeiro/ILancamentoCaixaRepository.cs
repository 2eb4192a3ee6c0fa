using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Financeiro
{
    /// <summary>
    /// Cash entries are read through the base repository plus one total.
    /// </summary>
    [ObjectMap("LancamentoCaixaRepository")]
    public interface ILancamentoCaixaRepository : IRepositoryBase<LancamentoCaixa>
    {
        /// <summary>
        /// Metodo responsável por buscar o valor dos lançamentos à vista que o pedido informado tem.
        /// </summary>
        /// <remarks>
        /// O parametro NumeroPedido não é usado porque ele pode não estar disponível quando esse métodos for invocado. Então é utilizado o OidReceitaPedido.
        /// </remarks>
        /// <param name="numeroPedido">Número do pedido a ser pesquisado</param>
        /// <returns>Valor total da soma de todos os lançamentos à vista</returns>
        double ObterTotalLancamentosAVista(int numeroPedido);
    }
}
