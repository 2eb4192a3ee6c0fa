/*
 * Records one supplier price quote for a product, with cost, purchase and sale values, tax
 * amounts, validity and branch. SaveOrUpdate is its only behaviour. It assigns identity and
 * creation defaults to new rows and enforces a floor on NumeroOrdem. It then saves through the
 * base class and calls Flush.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.SimulacaoPreco
{
	public class Pesquisa : DomainBaseRepository<Pesquisa, IPesquisaRepository>
	{
		public virtual int Oid { get; set; }

		public virtual int OidFornecedor { get; set; }

		/// <summary>
		/// Produto OID
		/// </summary>
		public virtual int OidInsumo { get; set; }

		public virtual int OidFormaDePagar { get; set; }

		public virtual int OidUnidade { get; set; }

		public virtual DateTime? CriadoEm { get; set; }

		public virtual DateTime? Validade { get; set; }

		public virtual float? PrazoEntrega { get; set; }

		public virtual decimal? QuantidadeMinima { get; set; }

		public virtual double? ValorCusto { get; set; }

		public virtual double? ValorFornecedor { get; set; }

		public virtual double? ValorCompra { get; set; }

		public virtual double? ValorVenda { get; set; }

		public virtual double? ValorMargemZero { get; set; }

		/// <summary>
		/// Descrição do produto pesquisado
		/// </summary>
		public virtual string DescricaoInsumo { get; set; }
		
		/// <summary>
		/// Código que o fornecedor usa para identificar o produto
		/// </summary>
		public virtual string CodigoInsumo { get; set; }

		public virtual float? Oficial { get; set; }

		/// <summary>
		/// Nota fiscal do fornecedor
		/// </summary>
		public virtual string CodigoExterno { get; set; }

		public virtual decimal? PrecoListaComIpi { get; set; }

		public virtual int? TemSubstituicao { get; set; }

		public virtual decimal? ValorSubstituicaoTributaria { get; set; }

		public virtual decimal? ValorTributacaoAntecipada { get; set; }

		public virtual int PesquisaNf { get; set; }

		public virtual string CodigoFilial { get; set; }

		public virtual int NumeroOrdem { get; set; }

		/// <summary>
		/// 0 : Normal
		/// 1 : Negociado
		/// 2 : Negociado com Base nos Impostos e Margem do Fornecedor
		/// </summary>
		public virtual int Negociacao { get; set; }

		public virtual int Desativada { get; set; }

		public override void SaveOrUpdate()
		{
			// An Oid at or below zero means the row is unsaved: a new id comes from ControlaOID
			// keyed by the class name, CriadoEm takes the local clock, and Desativada is reset to
			// 0. Existing rows keep both values.
			if (Oid <= 0)
			{
				Oid = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
				CriadoEm = DateTime.Now;
				Desativada = 0;
			}

			// Any NumeroOrdem up to 7 is stored as 7, so 0 becomes 7 and 15 stays 15.
			if (NumeroOrdem <= 7)
				NumeroOrdem = 7;

			base.SaveOrUpdate();
			Flush();
		}
	}
}
