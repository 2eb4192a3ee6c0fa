using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    public class LoteProdutoContract : ContractBase
    {
    }
}
