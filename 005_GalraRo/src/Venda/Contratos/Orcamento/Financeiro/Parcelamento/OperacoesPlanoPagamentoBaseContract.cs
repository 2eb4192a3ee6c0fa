using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    public class OperacoesPlanoPagamentoBaseContract : ContractBase
    {
    }
}
