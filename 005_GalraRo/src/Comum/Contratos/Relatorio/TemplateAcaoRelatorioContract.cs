using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    public class TemplateAcaoRelatorioContract : ContractBase
    {
    }
}
