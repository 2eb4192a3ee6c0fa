/*
 * IFinanceiroOrcamentoService.ListarTiposParcelas returns these as a list, each with its own
 * accounts, parcels, remaining amount, payment form and flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;


namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    [DataContract]
    public class TipoParcelaContract
    {
        /// <summary>
        /// These five members match AtualizarParcelaContract one for one, but the classes are
        /// unrelated. A member added to one is not present in the other.
        /// </summary>
        [DataMember]
        public IList<ContaPortadoraContract> ContasPortadoras { get; set; }

        [DataMember]
        public IList<ParcelaContract> Parcelas { get; set; }

        [DataMember]
        public double ValorRestanteParcela { get; set; }

        [DataMember]
        public FormaPagamentoContract FormaPagamento { get; set; }

        [DataMember]
        public bool RecalcularVencimentoNoFaturamento { get; set; }
    }
}
