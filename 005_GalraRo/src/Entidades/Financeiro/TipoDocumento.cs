using GalraRo.Core.Reflection;
using GalraRo.Repositorios.Financeiro;
using GalraRo.Spring.Data;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Classe que modela a entidade de tipo de documento do financeiro.
    /// </summary>
    public class TipoDocumento : DomainBaseNoRules<TipoDocumento, ITipoDocumentoRepository>
    {
        /// <summary>
        /// Código C.
        /// </summary>
        [JsonProperty("cid")]
        public int Cid { get; set; }

        /// <summary>
        /// Código.
        /// </summary>
        [JsonProperty("oid")]
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição.
        /// </summary>
        [JsonProperty("documen")]
        [Map("Nome")]
        public string Descricao { get; set; }

        /// <summary>
        /// Tipo.
        /// </summary>
        [JsonProperty("tipo")]
        [Map("OidSuper")]
        public int Tipo { get; set; }

        /// <summary>
        /// Tipo de Parcela.
        /// </summary>
        [JsonProperty("tipoparcela")]
        public int TipoParcela { get; set; }

        /// <summary>
        /// Quantidade mínima de parcela a vista.
        /// </summary>
        public int QuantidadeMinimaParcelaVista { get; set; }

        /// <summary>
        /// Quantidade máxima de parcela a vista.
        /// </summary>
        public int QuantidadeMaximaParcelaVista { get; set; }

        /// <summary>
        /// Quantidade mínima de parcela a prazo.
        /// </summary>
        public int QuantidadeMinimaParcelaPrazo { get; set; }

        /// <summary>
        /// Transação Cielo LIO.
        /// </summary>
        public int OidTransacaoCieloLio { get; set; }
    }
}
