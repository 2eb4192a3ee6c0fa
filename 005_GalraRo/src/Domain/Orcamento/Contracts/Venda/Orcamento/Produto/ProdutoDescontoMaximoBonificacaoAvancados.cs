/*
 * Input and result for the advanced maximum discount and bonus per product: the input keys on
 * payment form, customer segment, product code and class, and the result gives two percentages as
 * doubles.
 */
using GalraRo.Core;
using GalraRo.Produto;
using GalraRo.Venda;

namespace GalraRo.Domain.Orcamento.Contracts.Venda.Orcamento.Produto
{
	public class ProdutoDescontoMaximoBonificacaoAvancados : ContractBase
	{
		/// <summary>
		/// The input members start with a lowercase letter, unlike the result's.
		/// </summary>
		public int codigoFormaPagamento { get; set; }
		public int codigoSegmentoCliente { get; set; }

		public string codigoProduto { get; set; }

		public string classeProduto { get; set; }

	}


	public class ResultadoCalculoDescontoMaximoBonificacaoAvancadosProdutoOrcamento : ContractBase
	{
		public string CodigoProduto { get; set; }


		public double PercentualDescontoMaximoAvancado { get; set; }

		public double PercentualBonificacaoMaximaAvancada { get; set; }
	}


}
