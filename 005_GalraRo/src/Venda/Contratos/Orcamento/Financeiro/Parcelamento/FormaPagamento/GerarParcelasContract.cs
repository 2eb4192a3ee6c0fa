/*
 * Input for generating a quote's instalments. It names the quote, the chosen plan, grace and
 * instalment codes, and the entry document. ComEntrada and ValorEntrada describe the down payment.
 * Parcelas carries the instalment list.
 */
using System.Collections.Generic;
using GalraRo.Financeiro.Contratos.Parcelamento;
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Financeiro.Parcelamento.FormaPagamento
{
    public class GerarParcelasContract : ContractBase
    {
        public string IdentificadorOrcamento { get; set; }
        public int CodigoPlanoPagamento { get; set; }
        public int CodigoCarencia { get; set; }
        public int CodigoParcela { get; set; }
        public int CodigoDocumentoEntrada { get; set; }
        /// <summary>
        /// ValorEntrada is a plain double, so it holds 0 unless set, whatever ComEntrada says.
        /// </summary>
        public bool ComEntrada { get; set; }
        public double ValorEntrada { get; set; }
        public string NomeDocumentoPlanoPagamento { get; set; }
        public IList<ParcelaContract> Parcelas { get; set; }
    }
}
