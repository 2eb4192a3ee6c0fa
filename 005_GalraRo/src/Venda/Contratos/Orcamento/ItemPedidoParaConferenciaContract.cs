/*
 * One order item as seen by conference: product, delivery type, pickup branch, paint id and status
 * data.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ItemPedidoParaConferenciaContract : ContractBase
    {
        public int CodigoItem { get; set; }
        public string CodigoProduto { get; set; }
        /// <summary>
        /// This field, SimplesRemessa and PossuiConfereSemLote are int, not bool.
        /// </summary>
        public int ProdutoUtilizaConferencia { get; set; }
        public string TipoEntrega { get; set; }
        public string FilialRetirada { get; set; }
        public int OidFilialRetirada { get; set; }
        public int IdTinta { get; set; }
        public int SimplesRemessa { get; set; }
        public int PossuiConfereSemLote { get; set; }
        /// <summary>
        /// Faturado and Cancelado are nullable dates, so an unset one is null.
        /// </summary>
        public DateTime? Faturado { get; set; }
        public DateTime? Cancelado { get; set; }
    }
}
