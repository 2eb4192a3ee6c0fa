/*
 * Delivery route entity with a text code; in JSON, Nome is written and read as "roteiro" and
 * Codigo as "codigo".
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Transporte
{
    public class RoteiroEntrega : DomainBaseNoRules<RoteiroEntrega, IEntregaRepository>
    {
        [JsonProperty("codigo")]
        public virtual string Codigo { get; set; }
        [JsonProperty("roteiro")]
        public virtual string Nome { get; set; }
    }
}
