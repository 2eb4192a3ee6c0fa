/*
 * Follow-up entry for a note, built on DomainBase with the accounts-payable authorization
 * repository and rules. Its date, name and observation are serialized under lowercase JSON keys.
 * The date is kept as text.
 */
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Financeiro.Dominio.Entidades.AutorizacaoContasPagar
{
    public class AcompanhamentoNota : DomainBase<AcompanhamentoNota, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("data")]
        public string Data { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("observacao")]
        public string Observacao { get; set; }
    }
}
