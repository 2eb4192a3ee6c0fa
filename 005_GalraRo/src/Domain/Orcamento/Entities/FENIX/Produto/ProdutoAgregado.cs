/*
 * Aggregated product item read from JSON, where "codpro", "descr", "produto" and "und" map to
 * Codigo, Descricao, Referencia and UnidadeAgregado. Preco and Quantidade bind by their own names.
 */
using System;
using Newtonsoft.Json;
using GalraRo.Core;

namespace GalraRo.Domain.Orcamento.Entities.FENIX.Produto
{
    public class ProdutoAgregado : ObjectBase
    {
        [JsonProperty("codpro")]
        public virtual String Codigo { get; set; }

        [JsonProperty("descr")]
        public virtual String Descricao { get; set; }

        public virtual Double Preco { get; set; }

        public virtual Double Quantidade { get; set; }

        [JsonProperty("produto")]
        public virtual String Referencia { get; set; }

        [JsonProperty("und")]
        public virtual String UnidadeAgregado { get; set; }
    }
}
