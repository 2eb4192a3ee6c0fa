/*
 * Persisted future price of a product for a planned date and sales area; it declares no Id
 * property of its own and has no custom save.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class PrecoFuturo : DomainBaseRepository<PrecoFuturo, IPrecoFuturoRepository>
    {
		#region PROPRIEDADES

		public virtual string CodPro { get; set; }
		public virtual DateTime DataPrevista { get; set; }
		public virtual int AreaVenda { get; set; }
		public virtual double ValorPrecoFuturo { get; set; }
		#endregion

		#region MÉTODOS

		/// <summary>
		/// Equals and GetHashCode only defer to the base class, so equality works exactly as it
		/// does there.
		/// </summary>
		public override bool Equals(object obj) {
			return base.Equals(obj);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		#endregion
    }
}
