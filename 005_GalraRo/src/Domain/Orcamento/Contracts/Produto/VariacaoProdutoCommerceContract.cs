/*
 * One product variation, used as the element type of ProdutoECommerceContract.Variacoes. It is
 * mapped from a product whose Variacao1 value becomes ValorVariacao.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Produto
{
    #region usings

    using GalraRo.Core.Reflection;

    #endregion usings

        public class VariacaoProdutoCommerceContract
        {
            [Map("CodigoProduto")]
            public string CodigoProdutoErp { get; set; }

            /// <summary>
            /// As in ProdutoECommerceContract, source Codigo feeds the integrator id and source Id
            /// the ERP id.
            /// </summary>
            [Map("Codigo")]
            public int IdCodigoProdutoIntegrador { get; set; }

            [Map("Referencia")]
            public string CodigoProdutoIntegrador { get; set; }

            [Map("Variacao1")]
            public string ValorVariacao { get; set; }

            [Map("Id")]
            public int IdProdutoErp { get; set; }

            [Map("Descricao")]
            public string Descricao { get; set; }
        }
}
