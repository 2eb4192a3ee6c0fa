/*
 * Parameter row for a platform, with display and internal names, a string Tipo, an object-list id
 * and InformacaoMU. Ilimitado and Geral are stored as int rather than bool.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class ParametroECommerce : DomainBaseRepository<ParametroECommerce, IParametroECommerceRepository>
	{
		#region Atributo

		public virtual int Id { get; set; }
		public virtual int OidPlataforma { get; set; }
		public virtual string NomeParametro { get; set; }
		public virtual string NomeInternoParametro { get; set; }
		public virtual string Tipo { get; set; }
		public virtual int OidListaObjetos { get; set; }
		public virtual string InformacaoMU { get; set; }
		public virtual int Ilimitado { get; set; }
		public virtual int Geral { get; set; }

		#endregion
	}
}
