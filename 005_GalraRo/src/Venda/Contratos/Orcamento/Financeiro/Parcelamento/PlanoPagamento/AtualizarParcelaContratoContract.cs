/*
 * Holds the financing installments as a list of ParcelaContract items.
 */
namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    using System.Collections.Generic;

    using GalraRo.Core;
    using GalraRo.Core.Reflection;
    using GalraRo.Financeiro.Contratos.Parcelamento;

    public class AtualizarParcelaContratoContract : ContractBase
    {
        /// <summary>
        /// The Map attribute ties this list to the path
        /// Parcelamento.Contrato.ParcelasFinanciamento, which is deeper than the property name.
        /// </summary>
        [Map("Parcelamento.Contrato.ParcelasFinanciamento")]
        public IList<ParcelaContract> ParcelasFinanciamento { get; set; }
    }
}
