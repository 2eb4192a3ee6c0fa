using GalraRo.Core;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de conta portadora do financeiro.
    /// </summary>
    public class ContaPortadora : ITransformable
    {
        /// <summary>
        /// Código.
        /// </summary>
        [JsonProperty("oid")]
        public int Codigo { get; set; }

        /// <summary>
        /// Nome.
        /// </summary>
        [JsonProperty("nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Obtém ou define o valor que indica se está transformando
        /// </summary>
        public virtual bool Transforming { get; set; }
    }
}
