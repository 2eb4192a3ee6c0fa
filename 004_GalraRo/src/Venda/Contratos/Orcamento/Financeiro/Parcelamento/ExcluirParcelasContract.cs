/*
 * Wraps a list of parcels, and is the reply type of both ExcluirParcelas and IgualarParcelasPrazo
 * in IFinanceiroOrcamentoService.
 */
using GalraRo.Financeiro.Contratos;
using GalraRo.Financeiro.Contratos.Parcelamento;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    [DataContract]
    public class ExcluirParcelasContract
    {
        [DataMember]
        public IList<ParcelaContract> Parcelas { get; set; }
    }
}
