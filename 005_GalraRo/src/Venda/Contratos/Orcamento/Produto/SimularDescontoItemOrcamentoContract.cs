/*
 * Carries a discount simulation for one quote item. It holds the item and quote identifiers,
 * pending discount and bonus flags, and percentages, price and commission. Those figures are
 * double?, so any of them can be left null. PendenciaDescontoSobreOferta is bool?, which allows a
 * third, unset state besides true and false.
 */
using System.Runtime.Serialization;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    [DataContract]
    public class SimularDescontoItemOrcamentoContract : ContractBase
    {
        [DataMember]
        public int CodigoObjetoItem { get; set; }

        [DataMember]
        public bool DescontoPendente { get; set; }

        [DataMember]
        public bool BonificacaoPendente { get; set; }

        [DataMember]
        public string IdentificadorOrcamento { get; set; }

        [DataMember]
        public double? PercentualDesconto { get; set; }

        [DataMember]
        public double? PercentualBonificacao { get; set; }

        [DataMember]
        public double? Preco { get; set; }

        [DataMember]
        public double? PercentualDescontoGeralOrcamento { get; set; }

        [DataMember]
        public double? PercentualDescontoTotal { get; set; }

        [DataMember]
        public double? PercentualComissao { get; set; }

        [DataMember]
        public double? Comissao { get; set; }

        [DataMember]
        public bool? PendenciaDescontoSobreOferta { get; set; }
    }
}
