/*
 * Counter record holding the last OID, the last internal OID and a Delta, whose repository's
 * ObterNovoOID supplies new codes.
 */
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;


namespace GalraRo.Entidades.Comum
{
	public class ControlaOID : DomainBaseRepository<ControlaOID, IControlaOIDRepository>
	{
		#region Atributo

		public virtual int UltimoOID { get; set; }
		public virtual int UltimoOIDInterno { get; set; }
		public virtual int Delta { get; set; }

		#endregion
	}
}
