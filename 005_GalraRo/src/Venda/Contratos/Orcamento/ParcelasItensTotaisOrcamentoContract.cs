/*
 * Extends the item totals contract with the list of installments for the chosen payment form.
 */
using System.Collections.Generic;
using GalraRo.Financeiro.Contratos.Parcelamento;

namespace GalraRo.Venda.Contratos.Orcamento
{
    public class ParcelasItensTotaisOrcamentoContract : ItensTotaisOrcamentoContract
    {
        public IList<ParcelaContract> ParcelasFormaPagamento { get; set; }
    }
}
