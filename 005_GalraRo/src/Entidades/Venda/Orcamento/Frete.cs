/*
 * Holds freight data bound from JSON (load, total weight, ticket, delivery type code and value)
 * and resolves the description of the delivery type on demand.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class Frete : DomainBaseNoRules<Frete, IFreteRepository>
    {
        private string _descricaoTipoEntrega;

        [JsonProperty(PropertyName = "carga")]
        public string Carga { get; set; }

        public string DescricaoTipoEntrega
        {
            get
            {
                // A cached non-empty description is returned; with no TipoEntrega code the result
                // is null. Otherwise the description is fetched and stored, so a null result is
                // fetched again next time, and a later change to TipoEntrega does not refresh a
                // stored description.
                return !string.IsNullOrEmpty(_descricaoTipoEntrega)
                        ? _descricaoTipoEntrega
                        : string.IsNullOrEmpty(TipoEntrega) ? null
                        : _descricaoTipoEntrega = global::GalraRo.Entidades.Venda.Orcamento.TipoEntrega.Repository.Obter(TipoEntrega)?.Descricao;
            }
        }

        [JsonProperty(PropertyName = "pesototal")]
        public double PesoTotal { get; set; }

        [JsonProperty(PropertyName = "ticket")]
        public string Ticket { get; set; }

        [JsonProperty(PropertyName = "tipoentrega")]
        public string TipoEntrega { get; set; }

        [JsonProperty(PropertyName = "valor")]
        public double Valor { get; set; }
    }
}
