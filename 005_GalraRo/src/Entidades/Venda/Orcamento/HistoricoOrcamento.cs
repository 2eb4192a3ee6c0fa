/*
 * One entry in the history of an Orcamento, bound from JSON with short lowercase keys. It records
 * the date, user and releasing user, branch, sale and conference situations with their codes, the
 * fiscal coupon number and series, a password code and the history text. Its base class ties it to
 * IOrcamentoRepository and IOrcamentoRules.
 */
using System;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class HistoricoOrcamento: DomainBase<HistoricoOrcamento, IOrcamentoRepository, IOrcamentoRules>
    {
        [JsonProperty(PropertyName = "codsen")]
        public string CodigoSenha { get; set; }

        /// <summary>
        /// The conference situation code is an int, while the sale situation code is a string.
        /// </summary>
        [JsonProperty(PropertyName = "codsitconf")]
        public int CodigoSituacaoConferencia { get; set; }

        [JsonProperty(PropertyName = "codsitven")]
        public string CodigoSituacaoVenda { get; set; }

        [JsonProperty(PropertyName = "data")]
        public DateTime Data { get; set; }

        [JsonProperty(PropertyName = "filial")]
        public string Filial { get; set; }

        [JsonProperty(PropertyName = "historico")]
        public string Historico { get; set; }

        [JsonProperty(PropertyName = "numcupomfiscal")]
        public string NumeroCupomFiscal { get; set; }

        [JsonProperty(PropertyName = "seriecupomfiscal")]
        public string SerieCupomFiscal { get; set; }

        [JsonProperty(PropertyName = "sitconf")]
        public string SituacaoConferencia { get; set; }

        [JsonProperty(PropertyName = "sitven")]
        public string SituacaoVenda { get; set; }

        [JsonProperty(PropertyName = "usuario")]
        public string Usuario { get; set; }

        [JsonProperty(PropertyName = "usulib")]
        public string UsuarioLiberacao { get; set; }
    }
}
