/*
 * Adds code, description and NCM code text filters to the standard search contract.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Fiscal.Contratos
{
    public class FiltrosListarClassificacoesFiscaisContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string CodigoNCM { get; set; }
    }
}
