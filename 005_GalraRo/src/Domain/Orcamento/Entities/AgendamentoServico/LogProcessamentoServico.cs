/*
 * Persisted log of one service run: schedule id, run time, record count, user and note.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class LogProcessamentoServico : DomainBaseRepository<LogProcessamentoServico, ILogProcessamentoServicoRepository>
    {
		#region PROPRIEDADES

		public virtual int Id { get; set; }
		public virtual int IdAgendamento { get; set; }
		public virtual DateTime? DataProcessamento { get; set; }
		public virtual int QuantidadeRegistro { get; set; }
		public virtual int Usuario { get; set; }
		public virtual string Observacao { get; set; }
		#endregion

		#region MÉTODOS

		public override void SaveOrUpdate() {
		
			// Usuario 0 or below or 7 is replaced by the logged user's OidUsuario, or by 1 when no
			// user is logged in; this check runs on every save, not only for new rows.
			if (this.Usuario <= 0 || this.Usuario == 7) {
				this.Usuario = Security.UsuarioLogado.Current != null ? Security.UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario") : 1;
			}
			// DataProcessamento is set to now on every save, before the base save and Flush.
			this.DataProcessamento = DateTime.Now;

			base.SaveOrUpdate();
			Flush();
		}

		#endregion
    }
}
