/*
 * Computes the stock quantity to send to an e-commerce platform from ERP stock. Negative available
 * stock reads as 0, and a zero minimum sale reads as 1. QuantidadeDisponivelASerIntegrada divides
 * the available stock by the minimum sale, applies PercentualEstoque, and rounds to an int. The
 * filter type holds the platform and product criteria with page size and number.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Produto.Estoque
{
    public class EstoqueECommerceContract
    {
        private decimal _quantidadeDisponivelErp;
        private decimal _vendaMinima;
        public int OidPlataforma { get; set; }        
        public int IdArmazemErp { get; set; }
        public string CodigoArmazemIntegrador { get; set; }
        public string CodigoProdutoErp { get; set; }

        public string Nome { get; set; }

        public string DescricaoProdutoErp { get; set; }

        public int IdProdutoErp { get; set; }

        public string CodigoProdutoIntegrador { get; set; }

        public int IdProdutoIntegrador { get; set; }

        public int IdProdutoPrincipalIntegrador { get; set; }

        public string CodigoInternoErp { get; set; }

        /// <summary>
        /// Negative stored values read as 0, so -5 gives 0. The raw value is still kept in the
        /// field.
        /// </summary>
        public decimal QuantidadeDisponivelErp
        {
            get => _quantidadeDisponivelErp >= 0 ? _quantidadeDisponivelErp : 0.0m;
            set => _quantidadeDisponivelErp = value;
        }

        public decimal QuantidadeReservadaErp { get; set; }

        public decimal EstoqueInfinito { get; set; }

        /// <summary>
        /// A stored 0 reads as 1, so the division in QuantidadeDisponivelASerIntegrada cannot
        /// divide by zero. Other values, including negatives, pass through unchanged.
        /// </summary>
        public decimal VendaMinima
        {
            get => _vendaMinima == 0.0m ? 1.0m : _vendaMinima;
            set => _vendaMinima = value;
        }

        public decimal PercentualEstoque { get; set; }

        public decimal ProdutoSemVariacao { get; set; }

        /// <summary>
        /// True only when ProdutoSemVariacao is exactly 0. Any other value, such as 1, gives false.
        /// </summary>
        public bool Variacao => ProdutoSemVariacao == 0.0m;

        public decimal UltimaQuantidadeDisponivelIntegrada { get; set; }

        /// <summary>
        /// Result: (available / minimum sale) * percentage / 100, with negatives returned as 0.
        /// Convert.ToInt32 rounds halves to even. For example, 25 available, minimum 2 and 50%
        /// gives 12.5 * 0.5 = 6.25, which becomes 6. Then 10, 1 and 25% gives 2.5, which becomes 2.
        /// A result beyond the int range throws OverflowException.
        /// </summary>
        public int QuantidadeDisponivelASerIntegrada
        {
            get { return (QuantidadeDisponivelErp / VendaMinima) * PercentualEstoque / 100.0m >= 0 ? Convert.ToInt32((QuantidadeDisponivelErp / VendaMinima) * PercentualEstoque / 100.0m) : 0; }
        }

        public DateTime DataHoraConsulta { get; set; }

        public int RowsCount { get; set; }

        public long RowNumber { get; set; }

        public long TotalRecords { get; set; }        
    }

    /// <summary>
    /// Filters stock queries by platform and product ids or codes. It can also ask to take the last
    /// stock update date into account, and it is paged by size and number.
    /// </summary>
    public class FiltroConsultarEstoqueECommerceContract
    {
        public int OidPlataforma { get; set; }
        public int IdProdutoIntegrador { get; set; }

        public int IdProdutoErp { get; set; }

        public string CodigoProdutoIntegrador { get; set; }

        public string CodigoProdutoErp { get; set; }

        public bool ConsiderarDataUltimaAtualizacaoEstoque { get; set; }

        public int TamanhoPagina { get; set; }
        public int NumeroPagina { get; set; }
    }
}
