/*
 * Groups a quote's markup result, with the per-product rows in Produtos and the quote-level
 * figures in Valores.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Markup
{
    [DataContract]
    public class MarkupContract : ContractBase
    {
        [DataMember]
        public IList<ProdutoMarkupContract> Produtos { get; set; }

        [DataMember]
        public ValoresMarkupContract Valores { get; set; }
    }
}
