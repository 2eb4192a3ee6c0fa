/*
 * Extends the list row with Acoes, a list of TemplateAcaoRelatorioContract entries.
 */
using System.Collections.Generic;

namespace GalraRo.Comum.Contratos.Relatorio
{
    public class TemplateRelatorioContract : ListarTemplateRelatorioContract
    {
        public IList<TemplateAcaoRelatorioContract> Acoes { get; set; }
    }
}
