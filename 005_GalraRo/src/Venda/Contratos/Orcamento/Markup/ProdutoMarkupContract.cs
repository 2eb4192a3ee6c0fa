/*
 * Holds one product row of the markup analysis. Identity fields cover code, item, object,
 * description and unit, alongside many cost, price, margin and markup figures. Every figure is
 * double?, so a missing value stays null instead of reading 0.
 */
using System.Runtime.Serialization;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Venda.Contratos.Orcamento.Markup
{
    [KnownType(typeof(ProdutoMarkupContract))]
    [DataContract]
    public class ProdutoMarkupContract : ContractBase
    {
        /// <summary>
        /// CodigoFabricante, MarkupMinimo, PrecoAtual, MarkupReal, CustoUltimaCompra and
        /// MarkupUltimaCompra carry MapIgnore from GalraRo.Core.Reflection next to DataMember. They
        /// are set apart for the mapping code while DataMember keeps them in the serialized
        /// contract.
        /// </summary>
        [DataMember]
        [MapIgnore]
        public string CodigoFabricante { get; set; }

        [DataMember]
        [MapIgnore]
        public double? MarkupMinimo { get; set; }

        /// <summary>
        /// CustoMargem sits among the MapIgnore members but carries no MapIgnore itself.
        /// </summary>
        [DataMember]
        public double? CustoMargem { get; set; }

        [DataMember]
        [MapIgnore]
        public double? PrecoAtual { get; set; }

        [DataMember]
        [MapIgnore]
        public double? MarkupReal { get; set; }

        [DataMember]
        [MapIgnore]
        public double? CustoUltimaCompra { get; set; }

        [DataMember]
        [MapIgnore]
        public double? MarkupUltimaCompra { get; set; }

        [DataMember]
        public string Codigo { get; set; }

        /// <summary>
        /// CodigoItem and CodigoObjeto are plain int and read 0 when unset, unlike the nullable
        /// figures.
        /// </summary>
        [DataMember]
        public int CodigoItem { get; set; }

        [DataMember]
        public int CodigoObjeto { get; set; }

        [DataMember]
        public double? CustoAnterior { get; set; }

        [DataMember]
        public double? CustoAtual { get; set; }

        [DataMember]
        public double? CustoReal { get; set; }

        [DataMember]
        public double? CustoUltimaPesquisa { get; set; }

        [DataMember]
        public string Descricao { get; set; }

        [DataMember]
        public string Unidade { get; set; }

        [DataMember]
        public double? MargemLucro { get; set; }

        [DataMember]
        public double? MargemLucroAnterior { get; set; }

        [DataMember]
        public double? MargemLucroReal { get; set; }

        [DataMember]
        public double? MargemLucroZeroPorMl { get; set; }

        [DataMember]
        public double? MarkupAnterior { get; set; }

        [DataMember]
        public double? MarkupBruto { get; set; }

        [DataMember]
        public double? MarkupBrutoValorPresente { get; set; }

        [DataMember]
        public double? MarkupMargem { get; set; }

        [DataMember]
        public double? MarkupMargemAtual { get; set; }

        [DataMember]
        public double? MarkupMargemPorMargem { get; set; }

        [DataMember]
        public double? MarkupMargemValorPresente { get; set; }

        [DataMember]
        public double? MarkupRealPorImagem { get; set; }

        [DataMember]
        public double? MarkupRealValorPresente { get; set; }

        [DataMember]
        public double? PrecoAnterior { get; set; }

        [DataMember]
        public double? PrecoAtualValorPresente { get; set; }

        [DataMember]
        public double? PrecoCompra { get; set; }

        [DataMember]
        public double? PrecoCustoMl { get; set; }

        [DataMember]
        public double? PrecoLiquidoMl { get; set; }

        [DataMember]
        public double? PrecoVendaMl { get; set; }

        /// <summary>
        /// Quantidade is nullable as well, so a row can omit it.
        /// </summary>
        [DataMember]
        public double? Quantidade { get; set; }

        /// <summary>
        /// The three UltimaPesquisa figures below sit with CustoUltimaPesquisa.
        /// ValoresMarkupContract also has CustoUltimaPesquisa and MarkupUltimaPesquisa at quote
        /// level.
        /// </summary>
        [DataMember]
        public double? MarkupUltimaPesquisa { get; set; }

        [DataMember]
        public double? PrecoCompraUltimaPesquisa { get; set; }

        [DataMember]
        public double? PrecoVendaUltimaPesquisa { get; set; }
    }
}
