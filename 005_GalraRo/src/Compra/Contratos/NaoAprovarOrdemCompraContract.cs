/*
 * NaoAprovarOrdemCompraContract pairs a purchase order Oid with a user id.
 */
namespace GalraRo.Compra.Contratos
{
    public class NaoAprovarOrdemCompraContract
    {
        public int Oid { get; set; }

        public int UsuarioId { get; set; }
    }
}
