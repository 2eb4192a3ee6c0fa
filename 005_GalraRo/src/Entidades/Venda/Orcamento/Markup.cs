/*
 * Holds a deserialized markup result: the product rows arrive under JSON key retorno1 and the
 * totals under retorno2.
 */
using System.Collections.Generic;
using GalraRo.Regras.Venda.Orcamento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class Markup : DomainBase<Markup, IOrcamentoRepository, IOrcamentoRules>
    {
        [JsonProperty("retorno1")]
        public IList<ProdutoMarkup> Produtos { get; set; }
        [JsonProperty("retorno2")]
        public ValoresMarkup Valores { get; set; }
    }
}
