/*
 * Carrier entity with a text Codigo. JSON uses "codigo" and "nome", while Placa,
 * TipoTransportadora and CpfCnpj keep their own names; its repository type is
 * ITransportadoraOrcamentoRepository.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Transporte
{
    public class Transportadora : DomainBaseNoRules<Transportadora, ITransportadoraOrcamentoRepository>
    {
        #region Propriedades

        [JsonProperty("codigo")]
        public virtual string Codigo { get; set; }

        [JsonProperty("nome")]
        public virtual string Nome { get; set; }

        public virtual string Placa { get; set; }

        public virtual string TipoTransportadora { get; set; }

        public virtual string CpfCnpj { get; set; }

        #endregion
    }
}
