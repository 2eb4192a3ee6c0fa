using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento
{
    public class GerarParcelasContract : ContractBase
    {
    }
}
