/*
 * Search filter for listing authorized people of one quote, optionally narrowed by name.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Autorizado
{
    public class FiltrosListarAutorizadosContract : PesquisaPadraoContract
    {
        public string IdentificadorOrcamento { get; set; }
        public string Nome { get; set; }
    }
}
