/*
 * Same shape as the installment update contract: one settable list of ParcelaContract items for a
 * payment method.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento
{
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Financeiro.Contratos.Parcelamento;

    public class ExcluirParcelasContract : ContractBase
    {
        public IList<ParcelaContract> ParcelasFormaPagamento { get; set; }
    }
}
