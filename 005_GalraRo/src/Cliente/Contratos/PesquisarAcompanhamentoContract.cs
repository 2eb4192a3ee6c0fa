/*
 * Standard search contract extended with an item and type identifier.
 */
using GalraRo.Comum.Contratos;
namespace GalraRo.Cliente.Contratos
{
    public class PesquisarAcompanhamentoContract : PesquisaPadraoContract
    {
        public int OidItem { get; set; }

        public int OidTipo { get; set; }
    }
}
