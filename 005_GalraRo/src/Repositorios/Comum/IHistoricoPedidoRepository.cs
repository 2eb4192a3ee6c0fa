/*
 * Defines order-history access: Gerar records a history text against a Pedido, and
 * ObterUltimoHistorico reads an entry by order number.
 */
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Venda;

namespace GalraRo.Repositorios.Comum
{
    [ObjectMap("HistoricoPedidoRepository")]
    public interface IHistoricoPedidoRepository : IRepositoryBase<HistoricoPedido>
    {
        void Gerar(Pedido pedido, string historico);
        HistoricoPedido ObterUltimoHistorico(int numeroPedido);
    }
}
