/*
 * Links a platform market, by code and name, to its list of payment plans. OidPlataforma is mapped
 * from the nested PlataformaECommerce.Oid path.
 */
using GalraRo.Core.Reflection;
using System.Collections.Generic;

namespace GalraRo.Financeiro.Contratos
{
    public class MapeamentoPlanoDePagamentoECommerceContract
    {
        public int Id { get; set; }

        [Map("PlataformaECommerce.Oid")]
        public int OidPlataforma { get; set; }

        public string CodigoMercadoIntegrador { get; set; }

        public string NomeMercadoIntegrador { get; set; }

        /// <summary>
        /// Each item pairs an integrator document name with plan, installment, grace-day and
        /// document type ids.
        /// </summary>
        public IList<PlanoDePagamentoECommerceContract> PlanosDePagamentoMercado { get; set; }
    }
}
