/*
 * ObterListaDeAnexosContract carries the Oid of the purchase order whose attachments are listed.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Compra.Contratos
{
    public class ObterListaDeAnexosContract
    {
		public int OrdemCompraOid { get; set; }
    }
}
