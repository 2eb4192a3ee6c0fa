/*
 * ListarDocumentosQuitadosContract adds a client Oid to the fields of the standard search
 * contract.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Cliente.Contratos
{
    public class ListarDocumentosQuitadosContract : PesquisaPadraoContract
    {
        /// <summary>
        /// Oid
        /// </summary>
        public int OidCliente { get; set; }
    }
}
