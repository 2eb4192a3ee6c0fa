/*
 * Holds the quote-level figures that MarkupContract pairs with its per-product rows: commission,
 * contribution, costs, margins, several markup variants and totals. Each figure is double?, so a
 * value left unset stays null instead of reading 0.
 */
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Markup
{
    [DataContract]
    public class ValoresMarkupContract : ContractBase
    {
        [DataMember]
        public double? Comissao { get; set; }

        [DataMember]
        public double? Contribuicao { get; set; }

        [DataMember]
        public double? CustoOrcamento { get; set; }

        [DataMember]
        public double? CustoUltimaPesquisa { get; set; }

        /// <summary>
        /// MakupMargemZero is spelled this way in code. Because DataMember sets no Name, that
        /// spelling is also the serialized member name, so renaming the property changes the
        /// contract.
        /// </summary>
        [DataMember]
        public double? MakupMargemZero { get; set; }

        [DataMember]
        public double? MargemLucro { get; set; }

        [DataMember]
        public double? MargemLucroReal { get; set; }

        [DataMember]
        public double? MarkupAnterior { get; set; }

        [DataMember]
        public double? MarkupAtual { get; set; }

        [DataMember]
        public double? MarkupBruto { get; set; }

        [DataMember]
        public double? MarkupBrutoAVista { get; set; }

        [DataMember]
        public double? MarkupReal { get; set; }

        [DataMember]
        public double? MarkupRealPorMl { get; set; }

        [DataMember]
        public double? MarkupRealValorPresente { get; set; }

        [DataMember]
        public double? PrecoVendaLiquida { get; set; }

        [DataMember]
        public double? TotalMargemLucroAnterior { get; set; }

        [DataMember]
        public double? TotalMargemLucroMargemZero { get; set; }

        [DataMember]
        public double? TotalValorPresente { get; set; }

        [DataMember]
        public double? MarkupUltimaPesquisa { get; set; }
    }
}
