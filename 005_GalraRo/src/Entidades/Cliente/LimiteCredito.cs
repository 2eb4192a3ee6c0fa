/*
 * Customer credit limit read from JSON: the limit from limitedecredito as a double, the monthly
 * limit from limitemensal as a decimal, and a credit type description from Descr_TipoCredito.
 */
using Newtonsoft.Json;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Cliente
{
    public class LimiteCredito : DomainBase<LimiteCredito, IClienteRepository, IClienteRules>
    {
        #region Propriedades
        
        [JsonProperty("limitedecredito")]
        public double Limite { get; set; }
        [JsonProperty("limitemensal")]
        public decimal LimiteMensal { get; set; }
        /// <summary>
        /// Holds a description string, not the TipoCredito enum that HistoricoLimiteCredito uses.
        /// </summary>
        [JsonProperty("Descr_TipoCredito")]
        public string TipoCredito { get; set; }

        #endregion propriedades

        #region Construtor

        public LimiteCredito()
        { }
        

        #endregion
    }

}
