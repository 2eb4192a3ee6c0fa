/*
 * Pickup point for goods, identified by Id and linked to a branch and a person by oid, with a
 * CNPJ, a type, a name and a full street address down to the city oid.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class PontoRetiradaMercadoria : DomainBaseRepository<PontoRetiradaMercadoria, IPontoRetiradaMercadoriaRepository>
	{
		#region Propriedades

		public virtual int Id { get; set; }
		public virtual string Cnpj { get; set; }
		public virtual int Tipo { get; set; }
		public virtual int OidFilial { get; set; }
		public virtual int OidPessoa { get; set; }
		public virtual string Nome { get; set; }
		public virtual string Logradouro { get; set; }
		public virtual string Numero { get; set; }
		public virtual string Complemento { get; set; }
		public virtual string Bairro { get; set; }
		public virtual string Cep { get; set; }
		public virtual int OidCidade { get; set; }
		/// <summary>
		/// Inativo is an int, not a bool; nothing here limits which values it takes.
		/// </summary>
		public virtual int Inativo { get; set; }
		#endregion
	}
}
