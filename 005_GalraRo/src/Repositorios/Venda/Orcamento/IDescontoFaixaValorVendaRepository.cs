/*
 * Declares a lookup of the discount band that applies to a branch and a sale value.
 */
using GalraRo.Data;
using GalraRo.Entidades.Venda;
using GalraRo.Core;
namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("DescontoFaixaValorVendaRepository")]
    public interface IDescontoFaixaValorVendaRepository : IRepositoryBase<DescontoFaixaValorVenda>
    {
        /// <summary>
        /// The branch is a string code and the value a double.
        /// </summary>
        DescontoFaixaValorVenda ObterDescontosPorFaixaDeValor(string filial, double valor);
    }
}
