/*
 * Freight mode entity. Json.NET writes Codigo and Descricao as "codigo" and "descricao", while Id
 * and CodigoSefaz keep their property names in JSON.
 */
using GalraRo.Repositorios.Seguranca;
using GalraRo.Repositorios.Transporte;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Transporte
{
    public class ModalidadeFrete : DomainBaseNoRules<ModalidadeFrete, IModalidadeFreteRepository>
    {
        #region Propriedades
        public virtual int Id { get; set; }

        [JsonProperty("codigo")]
        public virtual int Codigo { get; set; }

        public virtual int CodigoSefaz { get; set; }

        [JsonProperty("descricao")]
        public virtual string Descricao { get; set; }

        #endregion
    }
}
