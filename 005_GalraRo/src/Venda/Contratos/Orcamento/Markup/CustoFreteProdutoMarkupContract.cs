/*
 * Holds per-item real cost and freight figures for markup analysis. These are the item and product
 * identity, the real markup total and percentage, real and freight cost, and the minimum sale
 * price and financial percentage at real cost. The class is marked both Serializable and
 * DataContract.
 */
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System;
using System.Runtime.Serialization;

namespace GalraRo.Venda.Contratos.Orcamento.Markup
{
    [KnownType(typeof(CustoFreteProdutoMarkupContract))]
    [Serializable]
    [DataContract]
    public class CustoFreteProdutoMarkupContract : ContractBase
    {
        #region Properties

        [DataMember]
        public int CodigoItemOrcamento { set; get; }

        [DataMember]
        public string CodigoProduto { set; get; }

        [DataMember]
        public string DescricaoProduto { set; get; }

        [DataMember]
        public double MarkUpRealTotal { set; get; }

        /// <summary>
        /// PercentualMarkUpReal maps from a source member named PercentualMarkUp, because the two
        /// names differ.
        /// </summary>
        [DataMember, Map("PercentualMarkUp")]
        public double PercentualMarkUpReal { set; get; }

        [DataMember]
        public double ValorCustoReal { set; get; }

        [DataMember]
        public double ValorCustoFrete { set; get; }

        [DataMember]
        public double PrecoVendaMinimoCustoReal { set; get; }

        [DataMember]
        public double PercentualFinanceiroCustoReal { set; get; }

        #endregion
    }
}
