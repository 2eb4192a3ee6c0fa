/*
 * Payment record tied to a financial act. It holds ids for the act, its type and action, the
 * account, and the payment with its type, status, supertype and treatment. It also carries the
 * payment amount as a decimal and the act's number and date.
 */
using System;

namespace GalraRo.Financeiro.Contratos
{
    public class PagamentoAtoFinanceiroContract
    {
        public int OidAtoFinanceiro { get; set; }

        public int OidTipoAtoFinanceiro { get; set; }

        public int OidAcaoFinanceira { get; set; }

        public int OidConta { get; set; }

        public int OidPagamento { get; set; }

        public int OidTipoPagamento { get; set; }

        public int OidSituacaoPagamento { get; set; }

        /// <summary>
        /// Decimal amount; the act's own number and date follow.
        /// </summary>
        public decimal ValorPagamento { get; set; }

        public string NumeroAtoFinanceiro { get; set; }

        /// <summary>
        /// Non-nullable, so it is DateTime.MinValue if left unset.
        /// </summary>
        public DateTime DataAtoFinanceiro { get; set; }

        public int OidSuperTipoPagamento { get; set; }

        public int OidTratamentoTipoPagamento { get; set;}
    }
}
