/*
 * Persisted schedule for a service: type, name, daily, weekly and monthly ints, start date and
 * hour, a repeat count, one int per weekday and per month, and a text of month days. SaveOrUpdate
 * stamps the creation and update times and the user, passes the entity to the base save, then
 * flushes.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class AgendamentoServico : DomainBaseRepository<AgendamentoServico, IAgendamentoServicoRepository>
    {
		#region PROPRIEDADES

		public virtual int Id { get; set; }
		public virtual int IdTipoServico { get; set; }
		public virtual string Nome { get; set; }
		public virtual int Diario { get; set; }
		public virtual int Semanal { get; set; }
		public virtual int Mensal { get; set; }
		public virtual DateTime? DataInicial { get; set; }
		public virtual string Hora { get; set; }
		public virtual int RepeticaoDia { get; set; }
		public virtual int Segunda { get; set; }
		public virtual int Terca { get; set; }
		public virtual int Quarta { get; set; }
		public virtual int Quinta { get; set; }
		public virtual int Sexta { get; set; }
		public virtual int Sabado { get; set; }
		public virtual int Domingo { get; set; }
		public virtual int Janeiro { get; set; }
		public virtual int Fevereiro { get; set; }
		public virtual int Marco { get; set; }
		public virtual int Abril { get; set; }
		public virtual int Maio { get; set; }
		public virtual int Junho { get; set; }
		public virtual int Julho { get; set; }
		public virtual int Agosto { get; set; }
		public virtual int Setembro { get; set; }
		public virtual int Outubro { get; set; }
		public virtual int Novembro { get; set; }
		public virtual int Dezembro { get; set; }
		public virtual string DiasMensal { get; set; }
		public virtual DateTime? CriadoEm { get; set; }
		public virtual DateTime? AtualizadoEm { get; set; }
		public virtual int Usuario { get; set; }
		public virtual DateTime? ProcessadoEm { get; set; }

	
		#endregion

		#region MÉTODOS

		public override void SaveOrUpdate() {

			// Id 0 marks an entity that has not been saved yet, so only then is CriadoEm set;
			// Usuario becomes the logged user's OidUsuario when it is 0 or below or exactly 7, so
			// 7 or -1 is replaced and 12 is kept.
			if (this.Id == 0) { 
				this.CriadoEm = DateTime.Now;
				if (this.Usuario <= 0 || this.Usuario == 7) 
					this.Usuario = Security.UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
			}
			// AtualizadoEm is filled only when it is null or DateTime.MinValue, so a value that is
			// already set is kept on later saves.
			if (this.AtualizadoEm == null || this.AtualizadoEm == DateTime.MinValue)
				this.AtualizadoEm = DateTime.Now;

			// Stamping runs before the base save so that the stamped values are written, and Flush
			// comes after it.
			base.SaveOrUpdate();
			Flush();
		}

		#endregion
    }
}
