/*
 * Carries one lost quotation record: customer, competitor, branch, loss reason, product, seller,
 * and both the competing and own prices with the quantity. Map attributes name dotted source paths
 * for the fields that come from related entities.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;

namespace GalraRo.Venda.Contratos.CotacoesPerdidas
{
	public class CotacaoPerdidaContract : ContractBase
	{
		public int Codigo { get; set; }
		[Map("Cliente.Codigo")]
		public int CodigoCliente { get; set; }
		public int CodigoConcorrente { get; set; }
		[Map("Filial.Codigo")]
		public string CodigoFilial { get; set; }
		[Map("MotivoPerdaCotacao.Codigo")]
		public string CodigoMotivoPerdaCotacao { get; set; }
		[Map("Produto.Codigo")]
		public string CodigoProduto { get; set; }
		/// <summary>
		/// Maps to Produto.CodigoProduto, a different path from CodigoProduto above, which maps to
		/// Produto.Codigo.
		/// </summary>
		[Map("Produto.CodigoProduto")]
		public string CodigoProdutoExibicao { get; set; }
		[Map("Vendedor.Codigo")]
		public string CodigoVendedor { get; set; }
		public DateTime DataMovimentacao { get; set; }
		public string DescricaoMotivo { get; set; }
		[Map("Produto.Descricao")]
		public string DescricaoProduto { get; set; }
		/// <summary>
		/// Shares the Produto.Descricao path with DescricaoProduto, so both carry the same source.
		/// </summary>
		[Map("Produto.Descricao")]
		public string DescricaoProdutoExibicao { get; set; }
		public double ICMS { get; set; }
		public int Moeda { get; set; }
		[Map("Cliente.Nome")]
		public string NomeCliente { get; set; }
		public string NomeConcorrente { get; set; }
		[Map("Vendedor.Nome")]
		public string NomeVendedor { get; set; }
		public int NumeroPedido { get; set; }
		public string Observacao { get; set; }
		public double PrecoConcorrente { get; set; }
		public double PrecoVenda { get; set; }
		public double Quantidade { get; set; }
	}
}
