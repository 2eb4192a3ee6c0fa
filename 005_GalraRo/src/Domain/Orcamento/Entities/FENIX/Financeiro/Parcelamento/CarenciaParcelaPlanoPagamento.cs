/*
 * Grace-period option read from JSON, where Newtonsoft.Json maps "oid" to Codigo and "dias" to
 * Dias.
 */
using GalraRo.Core;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class CarenciaParcelaPlanoPagamento : ObjectBase
    {
        [JsonProperty("oid")]
        public int Codigo { get; set; }

        [JsonProperty("dias")]
        public int Dias { get; set; }
    }
}
