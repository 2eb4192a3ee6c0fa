/*
 * Reply of IFinanceiroOrcamentoService.AtualizarParcelaContrato. It pairs the parcel list with a
 * payment-form code held as a plain int, not the FormaPagamentoContract object that
 * AtualizarParcelaContract carries.
 */
using GalraRo.Domain.Contracts.Venda.Orcamento;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;


namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    [DataContract]
    public class AtualizarParcelaContratoContract
    {
        [DataMember]
        public int CodigoFormaPagamento { get; set; }

        [DataMember]
        public IList<ParcelaContract> Parcelas { get; set; }
    }
}
