using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data.Pagging;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    /// <summary>
    /// The lots of a quote item's product, with what the item asks and has reserved.
    /// </summary>
    public class LotesProdutoContract : ContractBase
    {
        public int CodigoObjetoItemOrcamento { get; set; }
        public string CodigoProduto { get; set; }
        public string DescricaoProduto { get; set; }
        public double QuantidadePedida { get; set; }
        public double QuantidadeReservada { get; set; }
        public PageMessage<LoteProdutoContract> Lotes { get; set; }
        public IList<ItemOrcamentoContract> ItensOrcamento { get; set; }
    }
}
