/*
 * ObterAnexoContract carries only the Oid of the one attachment to fetch.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Compra.Contratos
{
	public class ObterAnexoContract
	{
		#region Propriedades
		public int AnexoOid { get; set; }
		#endregion
	}
}
