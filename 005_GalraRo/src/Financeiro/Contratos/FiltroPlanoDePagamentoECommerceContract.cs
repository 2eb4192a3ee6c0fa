/*
 * Extends the platform configuration filter with an integrator document name and a maximum
 * installment count.
 */
using GalraRo.Domain.Orcamento.Contracts.Comum;

namespace GalraRo.Financeiro.Contratos
{
    public class FiltroPlanoDePagamentoECommerceContract : FiltroConfiguracaoPlataformaECommerceContract
    {
        public string NomeDocumentoIntegrador { get; set; }

        public int MaximoParcelas { get; set; }
    }
}
