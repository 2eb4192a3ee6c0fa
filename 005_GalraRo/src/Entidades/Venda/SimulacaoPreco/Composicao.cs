/*
 * Stores one cost composition line of a price simulation, tied to a pesquisa, its type and a
 * calculation category. SaveOrUpdate fills in defaults, then delegates to the base save and calls
 * Flush.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.SimulacaoPreco
{
	public class Composicao : DomainBaseRepository<Composicao, IComposicaoRepository>
	{
		public virtual int Oid { get; set; }

		public virtual int OidPesquisa { get; set; }
		
		public virtual int OidTipoPesquisa { get; set; }

		/// <summary>
		/// OID da DESPESA_VENDAS
		/// </summary>
		public virtual int OidDetalheOrdem { get; set; }

		public virtual int OidFornecedorColeta { get; set; }

		public virtual int OidCalculo { get; set; }

		public virtual decimal? Valor { get; set; }

		public virtual int? TwNumeroOrdem { get; set; }

		public virtual string TwItem { get; set; }

		public virtual string TwCodigoProduto { get; set; }

		public virtual int? TwNumeroPedido { get; set; }

		public virtual int? TwNumeroPrevia { get; set; }

		public virtual double? ComposicaoPorPeso { get; set; }

		public virtual decimal? PercentualValor { get; set; }
		
		public virtual TipoPesquisa TipoPesquisa { get; set; }

		public virtual Categoria Calculo { get; set; }

		public override void SaveOrUpdate()
		{
			// A non-positive Oid marks a new row: a fresh id is drawn from ControlaOID with the
			// class name as key. TwItem is set only at that point.
			if (Oid <= 0)
			{
				Oid = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(GetType().Name);
				TwItem = "7";
			}

			// Null values and values up to 7 are raised to 7, so 3 becomes 7 while 12 is kept; the
			// same floor applies to the three fields below.
			if (TwNumeroOrdem == null || TwNumeroOrdem <= 7)
				TwNumeroOrdem = 7;

			if (TwNumeroPedido == null || TwNumeroPedido <= 7)
				TwNumeroPedido = 7;

			if (OidDetalheOrdem <= 7)
				OidDetalheOrdem = 7;

			if (OidFornecedorColeta <= 7)
				OidFornecedorColeta = 7;

			base.SaveOrUpdate();
			Flush();
		}
	}
}
