using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    /// <summary>
    /// An action bound to a report template, for one branch or all; Excluido removes the binding.
    /// </summary>
    public class TemplateAcaoRelatorioContract : ContractBase
    {
        public int CodigoAcao { get; set; }
        public int? OidFilial { get; set; }
        public bool Padrao { get; set; }
        public bool Excluido { get; set; }
    }
}
