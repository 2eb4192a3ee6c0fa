// Stand-in for the Fenix COM library's payment plan classes reached by name (PlanoPagamentoRepositoryFenixWrapper): the plans, their installment options and grace periods, and the financing simulation.
namespace fenix
{
    /// <summary>The payment plans (PLANODEPAGAMENTO, named in ITEM).</summary>
    public class PlanoDePagamento : PlanoPagamentoOrcamentoVenda
    {
    }

    /// <summary>The installment options of the plans (PARCELAPLANO), filtered by plan.</summary>
    public class ParcelaPlano : ParcelaPlanoOrcamentoVenda
    {
    }

    /// <summary>The grace periods of the installment options (CARENCIAPARCELA), filtered by option.</summary>
    public class CarenciaParcela : CarenciaParcelaOrcamentoVenda
    {
    }

    /// <summary>The financing simulation of a plan, its option and grace period, outside any quotation.</summary>
    public class ControlePlanoDePagamento : ControlePlanoPagamentoOrcamentoVenda
    {
        public ControlePlanoDePagamento() : base(null)
        {
        }
    }
}
