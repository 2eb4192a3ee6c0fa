using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    public class FiltrosIndicadorContract : PesquisaPadraoContract
    {
    }
}
