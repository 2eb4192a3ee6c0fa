/*
 * Payment plan with its financing, payment form and document type ids, grace periods as text, and
 * an optional validity window. It also holds its installments, authorized branches, and the full
 * payment form and document type contracts. Nearly all members are virtual.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;
using System.Collections.Generic;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class PlanoDePagamentoContract : ContractBase
    {
        /// <summary>
        /// A string Oid filled from the source's Codigo through Map.
        /// </summary>
        [Map("Codigo")]
        public string Oid { get; set; }

        public string Nome { get; set; }

        public virtual int OidFinanceira { get; set; }

        public virtual int OidFormaDePagar { get; set; }

        public virtual int OidTipoDeDocumento { get; set; }

        /// <summary>
        /// Grace periods are held as one string here, not as a list of
        /// CarenciaParcelaPlanoPagamentoContract.
        /// </summary>
        public virtual string Carencias { get; set; }

        /// <summary>
        /// Both ends are nullable, so the plan can lack a start date, an end date or both.
        /// </summary>
        public virtual DateTime? Inicio { get; set; }

        public virtual DateTime? Termino { get; set; }

        public virtual IList<ParcelaPlanoDePagamentoContract> Parcelas { get; set; }

        public virtual IList<FilialAutorizadaPlanoDePagamentoContract> FiliaisAutorizadas { get; set; }

        /// <summary>
        /// Full contracts that sit next to the plain OidFormaDePagar and OidTipoDeDocumento ids;
        /// nothing here keeps the two in step.
        /// </summary>
        public virtual FormaPagamentoContract FormaDePagamento { get; set; }

        public virtual TipoDocumentoContract TipoDeDocumento { get; set; }
    }
}
