using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    /// <summary>
    /// Entidade Profissional.
    /// </summary>
    public class Profissional : DomainBaseNoRules<Profissional, IProfissionalRepository>
    {
        #region Propriedades

        /// <summary>
        /// OID.
        /// </summary>
        [JsonProperty(PropertyName = "oid")]
        public int Codigo { get; set; }

        /// <summary>
        /// Externo.
        /// </summary>
        public bool Externo { get; set; }

        /// <summary>
        /// Identificador.
        /// </summary>
        public int Identificador { get; set; }

        /// <summary>
        /// Nome.
        /// </summary>
        [JsonProperty(PropertyName = "profissional")]
        public string Nome { get; set; }

        #endregion
    }
}
