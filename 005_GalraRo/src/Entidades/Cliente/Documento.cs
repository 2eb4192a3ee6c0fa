/*
 * Holds one financial document of a customer, read from JSON. Short JSON keys are mapped to
 * descriptive property names through JsonProperty. Amounts such as value, discount, charges and
 * total are doubles, while issue and due dates and the order number stay strings exactly as
 * received. TipoDocumento has no attribute and so is matched by its own name.
 */
using Newtonsoft.Json;
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Cliente
{
    public class Documento : DomainBase<Documento, IClienteRepository, IClienteRules>
    {
        #region Propriedades
        [JsonProperty("atraso")]
        public double Atraso { get; set; }
        /// <summary>
        /// CartorioProtesto is filled from the key situacaoprotesto, not from a key with the
        /// property's name.
        /// </summary>
        [JsonProperty("situacaoprotesto")]
        public string CartorioProtesto { get; set; }
        [JsonProperty("codcli")]
        public string CodigoCliente { get; set; }
        /// <summary>
        /// Creditos comes from the key credexist.
        /// </summary>
        [JsonProperty("credexist")]
        public double Creditos { get; set; }
        [JsonProperty("dtemis")]
        public string DataEmissao { get; set; }
        [JsonProperty("valordesc")]
        public double Desconto { get; set; }
        [JsonProperty("descr")]
        public string Descricao { get; set; }
        /// <summary>
        /// Encargos comes from the key juros.
        /// </summary>
        [JsonProperty("juros")]
        public double Encargos { get; set; }
        [JsonProperty("historico")]
        public string Historico { get; set; }
        [JsonProperty("localporta")]
        public string LocalPortador { get; set; }
        [JsonProperty("numdup")]
        public string Numero { get; set; }
        [JsonProperty("numeroOrcamento")]
        public string NumeroOrcamento { get; set; }
        [JsonProperty("sitcob")]
        public string SituacaoCobranca { get; set; }
        public int TipoDocumento { get; set; }
        [JsonProperty("valordup")]
        public double Valor { get; set; }
        [JsonProperty("vlrtot")]
        public double ValorTotal { get; set; }
        [JsonProperty("dtvenc")]
        public string Vencimento { get; set; }
        [JsonProperty("vendedor")]
        public string Vendedor { get; set; }
        #endregion

        #region Construtor
        public Documento ()
        {

        }
        #endregion
    }
}
