/*
 * Presents a quote's current payment-plan choice together with the option lists needed to change
 * it. The plan code, instalment code and down-payment flag come from Map paths into Parcelamento.
 * The four lists carry no Map, so they stay null until something assigns them.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    using System.Collections.Generic;

    using GalraRo.Core.Reflection;
    using GalraRo.Financeiro.Contratos;
    using GalraRo.Financeiro.Contratos.Parcelamento;

    /// <summary>
    /// The quote's payment plan, read from Parcelamento, with the choices the service lists beside it.
    /// </summary>
    public class PlanoPagamentoOrcamentoContract : OperacoesPlanoPagamentoBaseContract
    {
        /// <summary>
        /// The two codes are nullable, so a quote without a chosen plan or instalment keeps null;
        /// ComEntrada is a plain bool and reads false in that case.
        /// </summary>
        [Map("Parcelamento.CodigoPlanoPagamento")]
        public int? CodigoPlanoPagamento { get; set; }

        [Map("Parcelamento.CodigoParcela")]
        public int? CodigoParcela { get; set; }

        [Map("Parcelamento.ComEntrada")]
        public bool ComEntrada { get; set; }

        public IList<PlanoPagamentoContract> PlanosPagamento { get; set; }

        public IList<ParcelaPlanoPagamentoContract> ParcelasPlanoPagamento { get; set; }

        public IList<CarenciaParcelaPlanoPagamentoContract> Carencias { get; set; }

        public IList<TipoDocumentoContract> TiposDocumentoEntrada { get; set; }
    }
}
