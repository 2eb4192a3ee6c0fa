/*
 * Sends a set of item ids belonging to one order, given by its number, to conference.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class EnviarItensConferenciaPedidoContract : ContractBase
    {
        public int NumeroPedido { get; set; }
        public int[] IdItem { get; set; }
    }
}
