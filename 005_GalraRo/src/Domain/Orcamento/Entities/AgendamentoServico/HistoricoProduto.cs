/*
 * Persisted product history row with cost, sale value, markup and user; SaveOrUpdate stamps the
 * user and date before the base save, then flushes.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class HistoricoProduto : DomainBaseRepository<HistoricoProduto, IHistoricoProdutoRepository>
    {
		#region PROPRIEDADES

		public virtual int Item { get; set; }
		public virtual string CodPro { get; set; }
		public virtual DateTime? DataAlteracao { get; set; }
		public virtual double? Custo { get; set; }
		public virtual double ValorVenda { get; set; }
		public virtual double Markup { get; set; }
		public virtual int Usuario { get; set; }
		#endregion

		#region MÉTODOS

		public override void SaveOrUpdate() {

			// Item 0 marks a new row: the user comes from the logged session, or is 1 when no
			// session exists, whatever Usuario held before.
			if (this.Item == 0) {
				this.Usuario = Security.UsuarioLogado.Current != null ? Security.UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario") : 1;
			}
			// DataAlteracao is overwritten on every save, new or not.
			this.DataAlteracao = DateTime.Now;

			base.SaveOrUpdate();
			Flush();
		}

		#endregion
    }
}
