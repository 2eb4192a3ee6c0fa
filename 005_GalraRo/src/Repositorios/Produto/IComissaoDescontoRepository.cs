using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Produto;

namespace GalraRo.Repositorios.Produto
{
    /// <summary>
    /// Maps an item's discount percentage to a commission percentage.
    /// </summary>
    [ObjectMap("ComissaoDescontoRepository")]
    public interface IComissaoDescontoRepository : IRepositoryBase<ComissaoDesconto>
	{
        /// <summary>
        /// Obtém o percentual de comissão através do percentual de desconto informado
        /// </summary>
        /// <param name="descontoItem">Percentual de desconto do item</param>
        /// <returns>Percentual de comissão</returns>
        ComissaoDesconto BuscarComissaoDesconto(double descontoItem);

        /// <summary>
        /// Metodo que verifica se o cliente trabalha com comissão x desconto no cadastro.
        /// </summary>
        bool ClienteTrabalhaComComissaoDesconto();
    }
}
