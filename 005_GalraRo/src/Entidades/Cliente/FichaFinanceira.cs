/*
 * Holds a customer's financial summary, read from JSON whose abbreviated keys are mapped to
 * descriptive property names through JsonProperty. Amounts and ratios are decimals, counts are
 * ints, and every date is kept as the string received. Three members have no JSON key and are
 * computed on each read from the others: total purchase count, balance and total purchase value.
 * Because of this they stay in step with their inputs and cannot be set.
 */
using Newtonsoft.Json;
using GalraRo.Repositorios.Cliente;
using GalraRo.Regras.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Cliente
{
    public class FichaFinanceira : DomainBase<FichaFinanceira, IClienteRepository, IClienteRules>
    {
        #region Propriedades
        [JsonProperty("compraatualxmedio")]
        public decimal CompraAtualXMedio { get; set; }
        [JsonProperty("credito")]
        public string Credito { get; set; }
        [JsonProperty("dtemisnfs")]
        public string DataEmissaoUltimaNotaFiscal { get; set; }
        [JsonProperty("dtlimicred")]
        public string DataLimiteCredito { get; set; }
        [JsonProperty("dtmaiatrasoduppago")]
        public string DataMaiorAtrasoPago { get; set; }
        [JsonProperty("dtmaicompr")]
        public string DataMaiorCompra { get; set; }
        [JsonProperty("dtmaisaldo")]
        public string DataMaiorCredito { get; set; }
        [JsonProperty("dtpricompr")]
        public string DataPrimeiraCompra { get; set; }
        [JsonProperty("dtultcompr")]
        public string DataUltimaCompra { get; set; }
        [JsonProperty("mediaatraso")]
        public decimal MediaAtraso { get; set; }
        [JsonProperty("numerodiasultimacompra")]
        public int NumeroDiasUltimaCompra { get; set; }
        [JsonProperty("observacao")]
        public string Observacao { get; set; }
        [JsonProperty("pontualidade")]
        public decimal Pontualidade { get; set; }
        /// <summary>
        /// QuantidadeAtrasos maps to numatrasoduppago, while QuantidadePagamentosAtrasados maps to
        /// its own key further down, so the two counts come from different fields.
        /// </summary>
        [JsonProperty("numatrasoduppago")]
        public int QuantidadeAtrasos { get; set; }
        [JsonProperty("numcprpraz")]
        public int QuantidadeComprasAPrazo { get; set; }
        [JsonProperty("numcprvist")]
        public int QuantidadeComprasAVista { get; set; }
        [JsonProperty("diasatrasoduppago")]
        public int QuantidadeDiasAtrasoPago { get; set; }
        [JsonProperty("diasmaioratraso")]
        public int QuantidadeDiasMaiorAtraso { get; set; }
        [JsonProperty("quantidadepagamentosatrasados")]
        public int QuantidadePagamentosAtrasados { get; set; }
        /// <summary>
        /// Adds cash and term purchase counts; for example, 4 cash plus 6 term purchases gives 10.
        /// </summary>
        public int QuantidadeTotalCompra { get { return QuantidadeComprasAVista + QuantidadeComprasAPrazo; } }
        /// <summary>
        /// Adds the amount still to fall due and the overdue amount; for example, 300.00 to fall
        /// due and 120.50 overdue gives 420.50.
        /// </summary>
        public decimal Saldo { get { return  (ValorAVencer + ValorVencido); } }
        [JsonProperty("valoravencer")]
        public decimal ValorAVencer { get; set; }
        [JsonProperty("valcprvis1")]
        public decimal ValorCompraAVista { get; set; }
        [JsonProperty("valcprpra1")]
        public decimal ValorCompraPrazo { get; set; }
        /// <summary>
        /// ValorCredito takes the key valcreditocalc and ValorLimiteCredito the key limitecred,
        /// while Credito above is a string from the key credito.
        /// </summary>
        [JsonProperty("valcreditocalc")]
        public decimal ValorCredito { get; set; }
        [JsonProperty("limitecred")]
        public decimal ValorLimiteCredito { get; set; }
        [JsonProperty("valmaioratrasodupemaberto")]
        public decimal ValorMaiorAtrasoEmAberto { get; set; }
        [JsonProperty("valmaioratrasoduppago")]
        public decimal ValorMaiorAtrasoPago { get; set; }
        [JsonProperty("valmaicomp")]
        public decimal ValorMaiorCompra { get; set; }
        [JsonProperty("valmaisald")]
        public decimal ValorMaiorCredito { get; set; }
        [JsonProperty("valormediocompra")]
        public decimal ValorMedioCompra { get; set; }
        [JsonProperty("valpedidoagfat")]
        public decimal ValorPedidoAguardandoFaturamento { get; set; }
        [JsonProperty("valpricomp")]
        public decimal ValorPrimeiraCompra { get; set; }
        /// <summary>
        /// Adds cash and term purchase values; for example, 1000 plus 2500 gives 3500.
        /// </summary>
        public decimal ValorTotalCompras { get { return ValorCompraAVista + ValorCompraPrazo; } }
        [JsonProperty("valultcomp")]
        public decimal ValorUltimaCompra { get; set; }
        [JsonProperty("valorvencido")]
        public decimal ValorVencido { get; set; }
        [JsonProperty("valortotalpago")]
        public decimal ValorTotalPago { get; set; }
        #endregion

        #region Construtor
        public FichaFinanceira()
        {

        }

        #endregion
    }
}
