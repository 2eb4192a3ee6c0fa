/*
 * Persisted entity that ties a Filial to a payment plan by ids. It records approval and
 * cancellation dates alongside the OidAprovadoPor and OidCanceladoPor ids, and adds no behaviour.
 */
using System;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento;
using GalraRo.Entidades.Empresa;
using GalraRo.Spring.Data;

namespace GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento
{
    public class FilialAutorizadaPlanoDePagamento : DomainBaseRepository<FilialAutorizadaPlanoDePagamento, IFilialAutorizadaPlanoDePagamentoRepository>
    {
        public virtual int Oid { get; set; }
        public virtual int OidFilial { get; set; }
        /// <summary>
        /// The branch is held both as OidFilial and as this Filial reference, and nothing in the
        /// class keeps the two in step.
        /// </summary>
        public virtual Filial Filial { get; set; }
        public virtual int OidPlanoDePagamento { get; set; }
        public virtual int OidAprovadoPor { get; set; }
        public virtual int OidCanceladoPor { get; set; }
        public virtual string Observacao { get; set; }
        public virtual string Codigo { get; set; }
        /// <summary>
        /// Both dates are nullable, so null means that step has no recorded time.
        /// </summary>
        public virtual DateTime? Cancelado { get; set; }
        public virtual DateTime? Aprovado { get; set; }
    }
}
