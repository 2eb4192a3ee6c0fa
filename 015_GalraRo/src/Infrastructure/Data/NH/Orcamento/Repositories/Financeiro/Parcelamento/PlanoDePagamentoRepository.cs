/*
 * Reads payment plans through the session inherited from RepositoryBase. The first Obter loads one
 * plan by code and enumerates its first installment's grace periods, which loads them before
 * returning. The second Obter builds a QueryOver that gains a filter only for each argument that
 * is set. ObterOidTipoDocumentoPlano returns just a plan's document type.
 */
using GalraRo.Domain.Orcamento.Entities.NH.Financeiro.Parcelamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro.Parcelamento;
using GalraRo.Entidades.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Linq;
using Spring.Transaction.Interceptor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro.Parcelamento
{
    public class PlanoDePagamentoRepository : RepositoryBase<PlanoDePagamento>, IPlanoDePagamentoRepository
    {
        [Transaction(IsolationLevel = IsolationLevel.ReadUncommitted)]
        public PlanoDePagamento Obter(int oidPlano, bool somenteLeitura = true)
        {
            // Both conditions apply, so a code of 100000 or less, e.g. 500, always yields null.
            var obj = Session.QueryOver<PlanoDePagamento>().Where(p => p.Codigo == oidPlano)
                .Where(p => p.Codigo > 100000)
                .Take(1);
            
            // With the default true the plan is loaded read-only, so changes made to it are not
            // flushed.
            if (somenteLeitura)
                obj.ReadOnly();
                
            var obg = obj.SingleOrDefault();

            if (obg != null)
            {
                var parcela = obg.Parcelas.FirstOrDefault();

                // Carrega carências
                (from x in parcela.Carencias where x.Dias > -1 select x).FirstOrDefault();
                
            }

            return obg;
        }

        /// <summary>
        /// Null arguments add no condition. By default only plans valid today are returned, with no
        /// own-financing filter.
        /// </summary>
        public IList<PlanoDePagamento> Obter(int? oidFilial = null, bool? somenteFinanciamentoProprio = false, bool? somenteValidos = true, int? oidPlanoPagamento = null, int? numeroDeParcelas = null, int? diasDeCarencia = null)
        {
            PlanoDePagamento planoAlias = null;
            ParcelaPlanoPagamento parcelaPlanoPagamentoAlias = null;
            CarenciaParcelaPlanoPagamento carenciaParcelaPlanoPagamentoAlias = null;

            var queryOver = Session.QueryOver(() => planoAlias);

            if (oidPlanoPagamento.HasValue)
            {
                queryOver.Where(() => planoAlias.Codigo == oidPlanoPagamento);
            }

            if (numeroDeParcelas.HasValue)
            {
                // Matches on the installment name as text, so numeroDeParcelas 3 needs an
                // installment named "3".
                queryOver
                    .JoinAlias(() => planoAlias.Parcelas, () => parcelaPlanoPagamentoAlias)
                    .Where(() => parcelaPlanoPagamentoAlias.Nome == numeroDeParcelas.ToString());
                // The grace-period filter joins through the installment alias, so diasDeCarencia
                // is ignored unless numeroDeParcelas is also given.
                if (diasDeCarencia.HasValue)
                {
                    queryOver
                        .JoinAlias(() => parcelaPlanoPagamentoAlias.Carencias, () => carenciaParcelaPlanoPagamentoAlias)
                        .Where(() => carenciaParcelaPlanoPagamentoAlias.Dias == diasDeCarencia);
                }
            }

            // At 7 or less no filial filter applies. Above it, a plan needs an ItemAutorizado
            // tying it to that filial.
            if (oidFilial.HasValue && oidFilial.Value > 7)
            {
                    queryOver.WithSubquery
                         .WhereExists(NHibernate.Criterion.QueryOver.Of<ItemAutorizado>()
                                .Where(x => x.Item.Codigo == planoAlias.Codigo)
                                .Where(x => x.Pessoa.Codigo == oidFilial)
                                .Select(x => x.Codigo));
            }

            // Both bounds are inclusive against today's date, so a plan ending today still counts
            // as valid.
            if (somenteValidos.HasValue && somenteValidos.Value)
                queryOver.Where(x => x.Inicio <= DateTime.Now.Date && x.Termino >= DateTime.Now.Date);

            if (somenteFinanciamentoProprio.HasValue && somenteFinanciamentoProprio.Value)
                queryOver.Where(x => x.Proprio != null && x.Proprio == true);

            var con = queryOver.List<PlanoDePagamento>();

            return con;
        }

        /// <summary>
        /// Unlike Obter, no code range is applied here, and a code with no plan gives 0.
        /// </summary>
        public int ObterOidTipoDocumentoPlano(int oidPlanoPagamento)
        {
            PlanoDePagamento planoAlias = null;

            var plano = Session.QueryOver(() => planoAlias)
                    .Where(x => planoAlias.Codigo == oidPlanoPagamento)
                    .Take(1)
                    .SingleOrDefault();

            if (plano != null)
                return plano.OidTipoDeDocumento;

            return 0;
        }
    }
}
