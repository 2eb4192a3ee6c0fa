/*
 * Payment plan set up for an e-commerce document name. It holds the maximum installments, the plan
 * id and its installment count, grace days, and document type ids for the freight and for the plan
 * itself.
 */
namespace GalraRo.Financeiro.Contratos
{
    public class PlanoDePagamentoECommerceContract
    {
        public string NomeDocumentoIntegrador { get; set; }

        /// <summary>
        /// Separate from QuantidadeParcelasPlano; nothing here checks one against the other.
        /// </summary>
        public int MaximoParcelas { get; set; }

        public int OidPlanodePagamento { get; set; }

        public int QuantidadeParcelasPlano { get; set; }

        public int DiasDeCarencia { get; set; }

        public int OidTipoDocumentoFrete { get; set; }

        public int Id { get; set; }

        public int OidTipoDocumentoPlano { get; set; }
    }
}
