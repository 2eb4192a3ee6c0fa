/*
 * Returns an invoice for the order-return flow as a flat record. Unlike NotaFiscalContract, the
 * situation and the descriptions are plain settable strings, not computed from enums, so whoever
 * fills the object must supply them. Confirmada is a decimal here rather than a bool, and arrival
 * date and included expenses sit on the same level as the header.
 */
using GalraRo.Core;
using System;

namespace GalraRo.Fiscal.Contratos.NotaFiscal
{
    public class NotaFiscalDevolucaoPedidoContract : ContractBase
    {
        public string ChaveNFe { get; set; }
        public int Codigo { get; set; }
        public string CpfCnpj { get; set; }
        /// <summary>
        /// Decimal, not bool as in NotaFiscalContract, so the code that copies between the two must
        /// convert it.
        /// </summary>
        public decimal Confirmada { get; set; }
        public DateTime? DataCancelamento { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataChegada { get; set; }
        public string DescricaoFilial { get; set; }
        public string DescricaoSituacaoNFe { get; set; }
        public string DescricaoTipo { get; set; }
        public string DescricaoTpo { get; set; }
        /// <summary>
        /// Text here, while Tipo below stays a TipoNotaFiscal enum.
        /// </summary>
        public string SituacaoNFe { get; set; }
        public string SituacaoNFeDescricao { get; set; }
        public string NomeFornecedor { get; set; }
        public string NomeCliente { get; set; }
        public string Numero { get; set; }
        public string Observacao { get; set; }
        public string ObservacaoNFEntrada { get; set; }
        public string Serie { get; set; }
        public TipoNotaFiscal Tipo { get; set; }
        public string TipoNF { get; set; }
        public string TipoNFDescricao { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorFrete { get; set; }
        public double ValorSeguro { get; set; }
        public double ValorTotal { get; set; }
        public double ValorDespesaInclusa { get; set; }
        public string NotaFiscalSaidaDescricao { get; set; }
    }
}
