using System.Collections.Generic;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    /// <summary>
    /// A report template to save: a new one when Codigo is null; Template holds the file's bytes.
    /// </summary>
    public class SalvarTemplateRelatorioContract : ContractBase
    {
        public int? Codigo { get; set; }
        public string Descricao { get; set; }
        public bool Ativo { get; set; }
        public IList<TemplateAcaoRelatorioContract> Acoes { get; set; }
        public byte[] Template { get; set; }
    }
}
