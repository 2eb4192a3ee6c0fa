using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    /// <summary>
    /// The product (and paint colour, when one is given) to look for among the quote's items.
    /// </summary>
    public class ProdutoAdicionadoOrcamentoContract : ContractBase
    {
        public string IdentificadorOrcamento { get; set; }
        public string CodigoProduto { get; set; }
        public string CodigoCorTinta { get; set; }
    }
}
