/*
 * Carries one payable instalment as read from JSON. The JSON keys "Numero" and "DataVencimento"
 * fill Codigo and Vencimento, and the due date stays a string with no date parsing.
 */
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class Duplicata : DomainBase<Duplicata, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("Numero")]
        public String Codigo { get; set; }

        [JsonProperty("Valor")]
        public double Valor { get; set; }

        [JsonProperty("DataVencimento")]
        public String Vencimento { get; set; }
    }
}
