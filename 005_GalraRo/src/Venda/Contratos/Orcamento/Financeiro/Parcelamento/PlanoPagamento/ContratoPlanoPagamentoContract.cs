namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.PlanoPagamento
{
    using System.Collections.Generic;
    using System.Linq;

    using GalraRo.Core.Reflection;
    using GalraRo.Core.Serialization;
    using GalraRo.Financeiro.Contratos.Parcelamento;

    /// <summary>
    /// Financing contract of a payment plan, extending a single installment with the full list of
    /// financed installments, their value and the TAC fee.
    /// </summary>
    public class ContratoPlanoPagamentoContract : ParcelaContract
    {
        #region Propriedades

        [SwaggerExclude]
        [Map("ContratoPlanoPagamento.NomeFinanceira")]
        public string NomeFinanceira { get; set; }

        /// <summary>
        /// Source for ValorTotal; the sum is zero when this list is null.
        /// </summary>
        [Map("ContratoPlanoPagamento.ParcelasFinanciamento")]
        public IList<ParcelaContract> ParcelasFinanciamento { get; set; }

        /// <summary>
        /// Esta propriedade precisa ser chamada aqui pois o sistema chamava por somente o Valor (que é 
        /// sempre a valor de entrada ou 1 parcela) e gerava um resultado errado na exibição do resumo.
        /// </summary>
        [Map("ContratoPlanoPagamento.ValorParcelas")]
        public double ValorParcelas { get; set; }

        /// <summary>
        /// TAC fee of the contract, not added into ValorTotal.
        /// </summary>
        [Map("ContratoPlanoPagamento.ValorTAC")]
        public double ValorTAC { get; set; }

        /// <summary>
        /// Este campo é somente na aplicação em React        
        /// (ta no modelo do contract pois o retorno aqui esta identico a tabela/coluna contrato.
        /// </summary>
        [SwaggerExclude]
        public double ValorTotal
        {
            get
            {
                // Sums installment values on every read. For example, installments of 100 and 150
                // give 250.
                return this.ParcelasFinanciamento != null ? this.ParcelasFinanciamento.Sum(p => p.Valor) : 0;
            }
        }

        #endregion
    }
}
