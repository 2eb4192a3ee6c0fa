/*
 * Pairs an analysed product with a suggested one. The code, display description, first unit and
 * computed price are mapped from ProdutoSugerido, alongside order statistics for the suggestion.
 */
using GalraRo.Core.Reflection;
using GalraRo.Core;
using GalraRo.Data.Pagging;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    public class ProdutoAgregadoSugeridoContract: GalraRo.Core.ContractBase
    {
        public virtual string CodigoProdutoAnalisado { get; set; }
        [Map("ProdutoSugerido.CodigoProduto")]
        public string CodigoProdutoSugerido { get; set; }
        [Map("ProdutoSugerido.DescricaoExibicao")]
        public string DescricaoProdutoSugerido { get; set; }
        [Map("ProdutoSugerido.Unidade1")]
        public string Unidade { get; set; }
        /// <summary>
        /// Declared as a string, unlike the numeric price fields in the other contracts.
        /// </summary>
        [Map("ProdutoSugerido.PrecoCalculado")]
        public string Preco { get; set; }
        /// <summary>
        /// These statistics have no mapping attribute, and nothing here derives them from each
        /// other or from TotaldePedidosAnalisados.
        /// </summary>
        public double Quantidade_Media_Pedidos { get; set; }
        public double Percentual_Adesao{ get; set; }
        public double Quantidade_Media_por_Pedido { get; set; }
        public int Quantidade_Relacionada_Por_Unidade_Produto_Analisado { get; set; }
        public double TotaldePedidosAnalisados{ get; set; }

    }

}
