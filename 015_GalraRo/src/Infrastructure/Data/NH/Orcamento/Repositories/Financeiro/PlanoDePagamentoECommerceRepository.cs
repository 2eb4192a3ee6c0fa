/*
 * Lists e-commerce payment plans, optionally for one market, and counts them by loading that same
 * list.
 */
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro;
using GalraRo.Entidades.Financeiro;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Financeiro
{
    public class PlanoDePagamentoECommerceRepository : RepositoryBase<PlanoDePagamentoECommerce>, IPlanoDePagamentoECommerceRepository
    {
        public IList<PlanoDePagamentoECommerce> ObterPlanosDePagamentoECommerce(int idMercadoERP)
        {
            PlanoDePagamentoECommerce planoDePagamentoECommerceAlias = null;

            var retorno = Session.QueryOver<PlanoDePagamentoECommerce>(() => planoDePagamentoECommerceAlias);

            // An idMercadoERP of 0 or less adds no filter, so plans of every market are returned.
            if (idMercadoERP > 0)
            {
                retorno.Where(() => planoDePagamentoECommerceAlias.MercadoECommerce.Id == idMercadoERP);
            }

            return retorno.List();
        }

        /// <summary>
        /// Método responsável por buscar a quantidade de PlanoDePagamentoECommerce's que o mercado possui..
        /// </summary>
        public int ObterQuantidadePlanosPagamentoECommercePorMercado(int idMercadoERP)
        {
            // The count comes from the full loaded list rather than a SQL count, so the same
            // 0-or-less rule applies, and a null list gives 0.
            var planoDePagamentoECommerceAlias = ObterPlanosDePagamentoECommerce(idMercadoERP);

            if (planoDePagamentoECommerceAlias != null)
                return planoDePagamentoECommerceAlias.Count;
            else
                return 0;
        }
    }
}
