/*
 * Lookup key for a payment-form mapping: platform id, integrator document name and installment
 * count.
 */
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Financeiro.Contratos
{
    public class FiltroMapeamentoFormaPagamentoTipoDocumentoECommerceContract
    {
        public int OidPlataforma { get; set; }

        public string NomeDocumentoIntegrador { get; set; }

        public int NumeroParcelas { get; set; }
    }
}
