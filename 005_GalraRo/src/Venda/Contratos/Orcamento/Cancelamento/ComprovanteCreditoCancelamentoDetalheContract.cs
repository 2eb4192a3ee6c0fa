/*
 * Describes one cancelled item on the credit receipt. Product code, display description, price,
 * discounts, discounted total and delivery type are mapped from paths under ItemPedido, and
 * Quantidade has no Map. ComprovanteCreditoCancelamentoContract adds up TotalComDescontos across
 * these items.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Venda.Contratos.Orcamento.Cancelamento
{
    public class ComprovanteCreditoCancelamentoDetalheContract : ContractBase
    {
        #region Properties

        [Map("ItemPedido.Produto.CodigoProduto")]
        public string CodigoProduto { get; set; }

        [Map("ItemPedido.Produto.DescricaoExibicao")]
        public string DescricaoExibicao { get; set; }

        public double Quantidade { get; set; }

        [Map("ItemPedido.Preco")]
        public double Preco { get; set; }

        [Map("ItemPedido.Descontos")]
        public double Descontos { get; set; }

        [Map("ItemPedido.TotalComDescontos")]
        public double TotalComDescontos { get; set; }

        [Map("ItemPedido.TipoEntrega")]
        public string TipoEntrega { get; set; }

        #endregion
    }
}
