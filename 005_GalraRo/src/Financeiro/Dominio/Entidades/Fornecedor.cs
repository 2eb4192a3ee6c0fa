/*
 * Maps a supplier from JSON, where the integer "oid" key fills Codigo and the "fornecedor" key
 * fills Nome.
 */
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class Fornecedor : DomainBase<Fornecedor, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("oid")]
        public int Codigo { get; set; }
        [JsonProperty("fornecedor")]
        public String Nome { get; set; }
    }
}
