using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Comum.Contratos.Relatorio
{
    public class FiltrosListarTemplateRelatorioContract : PesquisaPadraoContract
    {
    }
}
