/*
 * Payment-form entity that is both bound from JSON and backed by a repository without rules.
 * Newtonsoft.Json attributes map keys such as "oid", "avista", "entrada" and "quantparcelasaprazo"
 * to its properties.
 */
using GalraRo.Core;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Financeiro.Parcelamento
{
    public class FormaPagamento: DomainBaseNoRules<FormaPagamento, IFormaPagamentoRepository>
    {
        [JsonProperty("rareavenda")]
        public virtual decimal AreaVenda { get; set; }

        [JsonProperty("avista")]
        public virtual string Avista { get; set; }

        [JsonProperty("oid")]
        public virtual int Codigo { get; set; }

        /// <summary>
        /// CodigoTipoDocumento and TipoDocumentoBloqueadoParaCliente carry no JsonProperty, so
        /// Newtonsoft.Json binds them only to keys that match their own names.
        /// </summary>
        public virtual int? CodigoTipoDocumento { get; set; }

        public virtual bool TipoDocumentoBloqueadoParaCliente { get; set; }

        [JsonProperty("entrada")]
        public virtual int Entrada { get; set; }

        [JsonProperty("nome")]
        public virtual string Nome { get; set; }

        [JsonProperty("quantparcelasaprazo")]
        public virtual int QuantidadeParcelasPrazo { get; set; }

        [JsonProperty("taxapadrao")]
        public virtual double TaxaPadrao { get; set; }
    }
}
