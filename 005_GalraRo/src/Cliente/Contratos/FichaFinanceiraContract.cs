/*
 * A client's financial summary: purchase and credit history expressed as decimal amounts, int
 * counts and dates kept as strings, plus an observation text and a credit string. Every member is
 * an independent auto-property; no total, average or ratio here is derived from the others, so
 * whatever fills the contract must supply consistent figures.
 */
namespace GalraRo.Cliente.Contratos
{
    public class FichaFinanceiraContract : Core.ContractBase
    {
        public decimal CompraAtualXMedio { get; set; }
        public string Credito { get; set; }
        /// <summary>
        /// All the Data* members are strings, so this type does no date parsing, ordering or
        /// validation.
        /// </summary>
        public string DataEmissaoUltimaNotaFiscal { get; set; }
        public string DataLimiteCredito { get; set; }
        public string DataMaiorAtrasoPago { get; set; }
        public string DataMaiorCompra { get; set; }
        public string DataMaiorCredito { get; set; }
        public string DataPrimeiraCompra { get; set; }
        public string DataUltimaCompra { get; set; }
        /// <summary>
        /// MediaAtraso, Pontualidade and CompraAtualXMedio are plain decimals; this type does not
        /// compute them from the counts and values below.
        /// </summary>
        public decimal MediaAtraso { get; set; }
        /// <summary>
        /// Counts such as this and the Quantidade* members are ints and default to 0 when unset.
        /// </summary>
        public int NumeroDiasUltimaCompra { get; set; }
        public string Observacao { get; set; }
        public decimal Pontualidade { get; set; }
        public int QuantidadeAtrasos { get; set; }
        public int QuantidadeComprasAPrazo { get; set; }
        public int QuantidadeComprasAVista { get; set; }
        public int QuantidadeDiasAtrasoPago { get; set; }
        public int QuantidadeDiasMaiorAtraso { get; set; }
        public int QuantidadePagamentosAtrasados { get; set; }
        public int QuantidadeTotalCompra { get; set; }
        public decimal Saldo { get; set; }
        public decimal ValorAVencer { get; set; }
        public decimal ValorCompraAVista { get; set; }
        public decimal ValorCompraPrazo { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorLimiteCredito { get; set; }
        public decimal ValorMaiorAtrasoEmAberto { get; set; }
        public decimal ValorMaiorAtrasoPago { get; set; }
        public decimal ValorMaiorCompra { get; set; }
        public decimal ValorMaiorCredito { get; set; }
        public decimal ValorMedioCompra { get; set; }
        public decimal ValorPedidoAguardandoFaturamento { get; set; }
        public decimal ValorPrimeiraCompra { get; set; }
        public decimal ValorTotalCompras { get; set; }
        public decimal ValorUltimaCompra { get; set; }
        public decimal ValorVencido { get; set; }
        public decimal ValorTotalPago { get; set; }
    }
}
