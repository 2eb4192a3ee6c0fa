/*
 * An order prepared for conference: its number, the branch code and oid, the operation type
 * hierarchy number and oid, the maintenance situation and its ItemPedidoParaConferenciaContract
 * items.
 */
using GalraRo.Core;
using System.Collections.Generic;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class PedidoParaConferenciaContract : ContractBase
    {
        public int NumeroPedido { get; set; }
        public string Filial { get; set; }
        public int OidFilial { get; set; }
        public string HierarquiaNumeroTpO { get; set; }
        public int OidTpO { get; set; }
        public string SituacaoManutencao { get; set; }
        public IList<ItemPedidoParaConferenciaContract> ItensConferencia { get; set; }
    }
}
