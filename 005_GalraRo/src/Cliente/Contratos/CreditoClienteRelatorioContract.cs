/*
 * A credit-note report row: it takes the stored value and paid amount through negating setters,
 * derives the available credit as their difference, and spells that amount out in Portuguese
 * currency words. Further members carry print data such as copy count, dates, order number,
 * recipient, branch and company names, several mapped from the related note-to-order object.
 */
namespace GalraRo.Cliente.Contratos
{
    using Comum.Contratos;
    using Core;
    using Empresa.Contratos;
    using Core.Reflection;
    using System;
    using Core.Globalization;

    public class CreditoClienteRelatorioContract : ContractBase
    {
        #region vars
        /// <summary>
        /// Backing fields for CreditoAcumulado and ValorNaMoeda1; both hold the sign-flipped form
        /// of whatever was assigned.
        /// </summary>
        decimal _creditoAcumulado;
        decimal _valorNaMoeda1;
        #endregion
        public int Codigo { get; set; }

        /// <summary>
        /// Computed on every read from the two stored fields. Example: assigning ValorNaMoeda1 =
        /// -100 and CreditoAcumulado = -30 stores 100 and 30, so this returns 100 - 30 = 70.
        /// </summary>
        public decimal CreditoDisponivel
        {
            get { return _valorNaMoeda1 - _creditoAcumulado; }
        }

        [Map("Valor")]
        public decimal ValorNaMoeda1
        {
            get { return _valorNaMoeda1; }
            // Multiplies by -1 on the way in, so a read returns the negation of the last
            // assignment: setting -100 reads back 100, and setting 100 reads back -100.
            set { _valorNaMoeda1 = value * decimal.MinusOne; }
        }

        [Map("ValorPago")]
        public decimal CreditoAcumulado
        {
            get { return _creditoAcumulado; }
            // Negates the incoming value the same way as ValorNaMoeda1, so both operands of
            // CreditoDisponivel share the flipped sign.
            set { _creditoAcumulado = value * decimal.MinusOne; }
        }
        public DateTime DataVencimento { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }

        [Map("RelacionaNotaCreditoOrcamento.NumeroVias")]
        public int? NumeroVias { get; set; }
        [Map("RelacionaNotaCreditoOrcamento.Id")]
        public int? IdRelaciona { get; set; }
        public string CodigoVendedor { get; set; }
        [Map("RelacionaNotaCreditoOrcamento.Data")]
        public DateTime DataGeracaoCredito { get; set; }
        [Map("RelacionaNotaCreditoOrcamento.DataImpressao")]
        public DateTime DataImpressaoCredito { get; set; }
        public ClienteContract Destinatario { get; set; }
        public FilialContract Filial { get; set; }
        [Map("RelacionaNotaCreditoOrcamento.NumPed")]
        public int? NumPed { get; set; }

        /// <summary>
        /// Builds a new CurrencyConverterPtBR on each read and returns GetCurrencyInWords applied
        /// to CreditoDisponivel. The initial empty string is always replaced by that call's result.
        /// </summary>
        public string CreditoDisponivelPorExtenso
        {
            get
            {
                var creditoDisponivelPorExtenso = string.Empty;

                CurrencyConverterPtBR converter = new CurrencyConverterPtBR();
                creditoDisponivelPorExtenso = converter.GetCurrencyInWords(CreditoDisponivel);

                return creditoDisponivelPorExtenso;
            }
        }

        public string Empresa { get; set; }

        public string RazaoSocialEmpresa { get; set; }

        public string RazaoSocialFilial { get; set; }

        public string  CidadeFilial { get; set; }

        public string UFFilial { get; set; }

        public virtual string NotaFiscalEntradaDevolucao { get; set; }

        public virtual int NumeroPedidoCancelado { get; set; }
    }
}
