/*
 * Grace-period entry for a plan installment: Codigo is mapped from Oid, and Dias holds the day
 * count.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Financeiro.Contratos.Parcelamento
{
    public class CarenciaParcelaPlanoPagamentoContract : ContractBase
    {
        [Map("Oid")]
        public int Codigo { get; set; }
        public int Dias { get; set; }
    }
}
