/*
 * Transfer contract for a payment-plan document: numeric code and name.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class DocumentoPlanoPagamentoContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }
}
