/*
 * Flat record of one lost quote line, covering branch, order, client, product, quantity, reason,
 * competitor and prices, all as plain settable properties.
 */
namespace GalraRo.Venda.Contratos.Orcamento.PerdaCotacao
{
    using System;
    using Core;
    using Core.Reflection;


    public class PerdaCotacaoContract : ContractBase
    {
        public int Codigo { get; set; }
        public int CodigoFilial { get; set; }
        public int NumeroPedido { get; set; }
        public int CodigoCliente { get; set; }
        /// <summary>
        /// DataMovimentacao is a non-nullable DateTime, so it stays DateTime.MinValue if it is
        /// never set.
        /// </summary>
        public DateTime DataMovimentacao { get; set; }
        public double Quantidade { get; set; }
        public string CodigoMotivo { get; set; }
        public string DescricaoMotivo { get; set; }
        public string NomeConcorrente { get; set; }
        public int CodigoConcorrente { get; set; }
        public double PrecoConcorrente { get; set; }
        public double PrecoVenda { get; set; }
        public int Moeda { get; set; }
        public string Observacao { get; set; }
        public string CodigoVendedor { get; set; }
        public double ICMS { get; set; }
    
        /// <summary>
        /// The Map attributes tie product code and description to Produto.CodigoProduto and
        /// Produto.Descricao. The two Exibicao properties below have no Map attribute, so they are
        /// filled by other means.
        /// </summary>
        [Map("Produto.CodigoProduto")]
        public string CodigoProduto { get; set; }
        [Map("Produto.Descricao")]
        public string DescricaoProduto { get; set; }
        public string CodigoProdutoExibicao { get; set; }
        public string DescricaoProdutoExibicao { get; set; }
    }
}
