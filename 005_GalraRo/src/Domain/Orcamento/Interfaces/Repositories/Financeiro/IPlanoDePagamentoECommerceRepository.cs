/*
 * Declares the repository contract for e-commerce payment plans, adding a list optionally scoped
 * by ERP market id and a per-market count.
 */
using System.Collections.Generic;
using GalraRo.Core;
using GalraRo.Data;
using GalraRo.Entidades.Financeiro;

namespace GalraRo.Domain.Orcamento.Interfaces.Repositories.Financeiro
{
    [ObjectMap("PlanoDePagamentoECommerceRepository")]
    public interface IPlanoDePagamentoECommerceRepository : IRepositoryBase<PlanoDePagamentoECommerce>
    {
        /// <summary>
        /// idMercadoERP defaults to 0 when omitted.
        /// </summary>
        IList<PlanoDePagamentoECommerce> ObterPlanosDePagamentoECommerce(int idMercadoERP = 0);

        int ObterQuantidadePlanosPagamentoECommercePorMercado(int idMercadoERP);
    }
}
