/*
 * Installment-count option read from JSON, where "oid" maps to Codigo and "quantparcelas" maps to
 * Quantidade.
 */
using GalraRo.Core;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class ParcelaPlanoPagamento: ObjectBase
    {
        [JsonProperty("oid")]
        public int Codigo { get; set; }

        [JsonProperty("quantparcelas")]
        public int Quantidade { get; set; }
    }
}
