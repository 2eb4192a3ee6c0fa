/*
 * Persisted log of a register operation; SaveOrUpdate fills in defaults for id, user, date and
 * customer, then saves and flushes.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.AgendamentoServico
{
  public class LogOperCad : DomainBaseRepository<LogOperCad, ILogOperCadRepository>
    {
		#region PROPRIEDADES

		public virtual int Oid { get; set; }
		public virtual int NumOrd { get; set; }
		public virtual DateTime? Data { get; set; }
		public virtual string Arquivo { get; set; }
		public virtual string CodOpera { get; set; }
		public virtual string Filial { get; set; }
		public virtual string Referencia { get; set; }
		public virtual int CodClie { get; set; }
		public virtual string CodPro { get; set; }
		public virtual string Sist { get; set; }
		public virtual string Opcao { get; set; }
		public virtual int Usuario { get; set; }
		#endregion

		#region MÉTODOS

		public override void SaveOrUpdate() {

			// A zero or negative Oid gets a new value from ControlaOID, keyed by the runtime type
			// name, which is LogOperCad for this class; on that path, Usuario 0 or below or 7
			// becomes the logged user.
			if(this.Oid <= 0) { 
				this.Oid = ControlaOID.Repository.ObterNovoOID(base.GetType().Name);
				if (this.Usuario <= 0 || this.Usuario == 7)					
					this.Usuario = Security.UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
			}

			// Data is set only when it is null or DateTime.MinValue.
			if(this.Data == null || this.Data == DateTime.MinValue) 
				this.Data = DateTime.Now;

			// CodClie is raised to at least 7: 0 or 3 becomes 7, and 8 stays 8.
			if(this.CodClie <= 7)
				this.CodClie = 7;

			base.SaveOrUpdate();
			Flush();
		}

		#endregion
    }
}
