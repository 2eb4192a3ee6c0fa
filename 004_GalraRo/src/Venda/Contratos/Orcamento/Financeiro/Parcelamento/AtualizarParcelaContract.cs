/*
 * Data contract returned by IFinanceiroOrcamentoService.AtualizarParcela, a call that takes a
 * single parcel. It carries the portadora accounts, the parcel list, the remaining amount, the
 * payment form and the due-date recalculation flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraRo.Core.Domains;
using GalraRo.Core.ValueObjects;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;


namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    [DataContract]
    public class AtualizarParcelaContract
    {
        [DataMember]
        public IList<ContaPortadoraContract> ContasPortadoras { get; set; }

        [DataMember]
        public IList<ParcelaContract> Parcelas { get; set; }

        /// <summary>
        /// Held as a double, so amounts are subject to binary floating-point rounding.
        /// </summary>
        [DataMember]
        public double ValorRestanteParcela { get; set; }

        [DataMember]
        public FormaPagamentoContract FormaPagamento { get; set; }

        [DataMember]
        public bool RecalcularVencimentoNoFaturamento { get; set; }
    }
}
