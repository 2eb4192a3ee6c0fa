/*
 * Persisted value for a future composition: a search id, a search type, a calculation id and a
 * decimal value. It adds no logic of its own, so saving relies wholly on the base class.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class ComposicaoFuturo : DomainBaseRepository<ComposicaoFuturo, IComposicaoFuturoRepository>
    {
		#region PROPRIEDADES

		public virtual int Id { get; set; }
		public virtual int IdPesquisa { get; set; }
		public virtual int OidTipoPesquisa { get; set; }
		public virtual int OidCalculo { get; set; }
		public virtual decimal Valor { get; set; }
		#endregion

    }
}
