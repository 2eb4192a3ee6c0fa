/*
 * Search filter with a nullable Codigo, where null leaves it unset, and a Descricao text
 * criterion.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    public class FiltrosListarTemplateRelatorioContract : PesquisaPadraoContract
    {
        public int? Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
