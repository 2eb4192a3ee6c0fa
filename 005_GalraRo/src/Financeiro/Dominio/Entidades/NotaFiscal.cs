/*
 * Receives an invoice record from JSON through lowercase keys, for example "tpo" into Tipo. Only
 * Oid (int) and Valor (double) are typed. Arrival, emission, cost and supplier arrive as plain
 * strings, so any date or number handling falls to the caller.
 */
using System;
using Newtonsoft.Json;
using GalraRo.Spring.Data;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Financeiro.Dominio.MotorRegras;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class NotaFiscal : DomainBase<NotaFiscal, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("chegada")]
        public String Chegada { get; set; }
        
        [JsonProperty("codigo")]
        public String Codigo { get; set; }

        [JsonProperty("custo")]
        public String Custo { get; set; }

        [JsonProperty("emissao")]
        public String Emissao { get; set; }

        [JsonProperty("fornecedor")]
        public String Fornecedor { get; set; }

        /// <summary>
        /// A missing "oid" key leaves this at 0.
        /// </summary>
        [JsonProperty("oid")]
        public int Oid { get; set; }

        [JsonProperty("serie")]
        public String Serie { get; set; }

        [JsonProperty("tpo")]
        public String Tipo { get; set; }

        [JsonProperty("valor")]
        public double Valor { get; set; }
    }
}
