/*
 * Declares the repository contract for payment plans: fetch one by oid, list with optional
 * filters, and read the document type oid tied to a plan.
 */
using GalraRo.Data;
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento
{
    [ObjectMap("PlanoDePagamentoRepository")]
    public interface IPlanoDePagamentoRepository : IRepositoryBase<PlanoDePagamento>
    {
        /// <summary>
        /// somenteLeitura defaults to true.
        /// </summary>
        PlanoDePagamento Obter(int oidPlano, bool somenteLeitura = true);

        /// <summary>
        /// All filters are optional; with no arguments, somenteFinanciamentoProprio is false,
        /// somenteValidos is true and the rest are null.
        /// </summary>
        IList<PlanoDePagamento> Obter(int? oidFilial = null, bool? somenteFinanciamentoProprio = false, bool? somenteValidos = true, int? oidPlanoPagamento = null, int? numeroDeParcelas = null, int? diasDeCarencia = null);

        int ObterOidTipoDocumentoPlano(int oidPlanoPagamento);
    }
}
