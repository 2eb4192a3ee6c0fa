/*
 * Wraps a single string that Json.NET fills from the key "datoTexto", spelled as it stands.
 */
using GalraRo.Financeiro.Dominio.MotorRegras;
using GalraRo.Financeiro.Dominio.Repositorios;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using System;

namespace GalraRo.Financeiro.Dominio.Entidades
{
    public class ImagemNota : DomainBase<ImagemNota, IAutorizacaoContasPagarRepository, IAutorizacaoContasPagarRules>
    {
        [JsonProperty("datoTexto")]
        public String DadoTexto { get; set; }
    }
}
