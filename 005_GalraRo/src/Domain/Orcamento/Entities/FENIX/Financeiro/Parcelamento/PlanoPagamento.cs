/*
 * Payment-plan entity bound from JSON through "oid" and "nome" and backed by a repository without
 * rules. Codigo is a string here, while the other option types use int codes.
 */
using GalraRo.Repositorios.Financeiro.Parcelamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class PlanoPagamento: DomainBaseNoRules<PlanoPagamento, IPlanoPagamentoRepository>
    {
        [JsonProperty("oid")]
        public string Codigo { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
