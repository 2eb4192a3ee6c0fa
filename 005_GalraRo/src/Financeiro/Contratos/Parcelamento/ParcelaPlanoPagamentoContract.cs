/*
 * An installment line of a payment plan: a code and a quantity.
 */
using GalraRo.Core;
namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class ParcelaPlanoPagamentoContract : ContractBase
    {
        public int Codigo { get; set; }
        public int Quantidade { get; set; }
    }
}
