/*
 * Carries one budget item's filial and product codes, its index in the budget, and the quantities
 * ordered and reserved for lot control.
 */
using GalraRo.Core;

namespace GalraRo.Produto.Contratos.Lote
{

    public class ProdutoControleLoteContract : GalraRo.Core.ContractBase
    {
        public int CodigoFilial { get; set; }

        public int CodigoObjetoItemOrcamento { get; set; }

        public int CodigoProduto { get; set; }

        public string DescricaoProduto { get; set; }

        public int IndiceItemOrcamento { get; set; }

        public double QuantidadePedida { get; set; }

        public double QuantidadeReservada { get; set; }
    }
}
