/*
 * Search filter that extends PesquisaPadraoContract with Codigo, CodigoInterno and CodigoFilial
 * text criteria and the RetornaTodasAsFiliais flag.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class FiltrosConsultarEstoqueContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }
        public string CodigoInterno { get; set; }
        public string CodigoFilial { get; set; }
        public bool RetornaTodasAsFiliais { get; set; }
    }
}
