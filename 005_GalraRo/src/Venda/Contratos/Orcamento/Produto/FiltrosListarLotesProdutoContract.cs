using GalraRo.Comum.Contratos;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    public class FiltrosListarLotesProdutoContract : PesquisaPadraoContract
    {
    }
}
