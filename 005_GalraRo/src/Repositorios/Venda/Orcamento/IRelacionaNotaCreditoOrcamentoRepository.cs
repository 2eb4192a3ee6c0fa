/*
 * Extends IRepositoryBase for RelacionaNotaCreditoOrcamento with one query that returns a decimal
 * percentage for an order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Repositorios.Venda.Orcamento
{
    [ObjectMap("RelacionaNotaCreditoOrcamentoRepository")]
    public interface IRelacionaNotaCreditoOrcamentoRepository : IRepositoryBase<RelacionaNotaCreditoOrcamento>
    {
        decimal ObterPercentualDescontoMaximoDoPedido(int numeroPedido);
    }
}
