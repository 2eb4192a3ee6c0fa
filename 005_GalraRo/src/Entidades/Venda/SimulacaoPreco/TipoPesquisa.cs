/*
 * Defines a pesquisa type named after a tax. It holds references for sign, calculation base,
 * calculation and kind, an optional value, and the integer flags Cascata and BaseComIpi. It
 * carries data only.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda.SimulacaoPreco
{
	public class TipoPesquisa : DomainBaseRepository<TipoPesquisa, ITipoPesquisaRepository>
	{
		public virtual int Oid { get; set; }

		public virtual int OidSinal { get; set; }
		
		public virtual int OidBaseCalculo { get; set; }

		public virtual int OidCalculo { get; set; }

		public virtual int OidTipo { get; set; }

		public virtual int? Cascata { get; set; }

		public virtual decimal? Valor { get; set; }

		public virtual int? BaseComIpi { get; set; }

		/// <summary>
		/// Nome do imposto
		/// </summary>
		public virtual string Nome { get; set; }
	}
}
