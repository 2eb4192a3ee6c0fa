/*
 * Persisted price search for a future item: supplier, payment form, unit, lead time, minimum
 * quantity, several cost and sale values, tax amounts, branch, input data, an official flag,
 * validity and a link to a current search. SaveOrUpdate stamps CriadoEm only on new rows, then
 * saves and flushes.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class PesquisaFuturo : DomainBaseRepository<PesquisaFuturo, IPesquisaFuturoRepository>
    {
		#region PROPRIEDADES

		public virtual int Id { get; set; }
		public virtual int OidFornecedor { get; set; }
		public virtual int OidFormaDePagar { get; set; }
		public virtual int OidUnidade { get; set; }
		public virtual int PrazoEntrega { get; set; }
		/// <summary>
		/// Quantities and tax amounts are decimals, while the cost and sale values are doubles.
		/// </summary>
		public virtual decimal QuantidadeMinima { get; set; }
		public virtual double ValorCusto { get; set; }
		public virtual double ValorFornecedor { get; set; }
		public virtual double ValorCompra { get; set; }
		public virtual double ValorVenda { get; set; }
		public virtual double ValorMargemZero { get; set; }
		public virtual string CodigoExterno { get; set; }
		public virtual int PrecoListaComIpi { get; set; }
		public virtual int TemSubstituicao { get; set; }
		public virtual decimal ValorSubstituicaoTributaria { get; set; }
		public virtual decimal ValorTributacaoAntecipada { get; set; }
		public virtual string Filial { get; set; }
		public virtual int OidInsumo { get; set; }
		public virtual string DescricaoInsumo { get; set; }
		public virtual string CodigoInsumo { get; set; }
		public virtual int Oficial { get; set; }		
		/// <summary>
		/// CriadoEm is a non-nullable DateTime, so it holds DateTime.MinValue until it is set or
		/// the first save stamps it.
		/// </summary>
		public virtual DateTime CriadoEm { get; set; }		
		public virtual DateTime? Validade { get; set; }
		public virtual int? OidPesquisaAtual { get; set; }		

		#endregion
		#region MÉTODOS

		public override void SaveOrUpdate() {
			// Id 0 marks a new row; existing rows keep their stored CriadoEm.
			if (this.Id == 0)
            {
				this.CriadoEm = DateTime.Now;
			}

			base.SaveOrUpdate();
			this.Flush();
		}

		#endregion
    }
}
