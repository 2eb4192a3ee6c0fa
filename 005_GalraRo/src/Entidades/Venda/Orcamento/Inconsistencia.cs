/*
 * Describes an inconsistency found on an Orcamento, bound from JSON, with flags for whether it is
 * authorized and whether a reason is required, plus the release message and module.
 */
using GalraRo.Core.Enums;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Newtonsoft.Json;
using GalraRo.Comum;
using GalraRo.Venda;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class Inconsistencia : DomainBaseNoRules<Inconsistencia, IOrcamentoRepository>
    {
        private string _mensagemUsuario;

        [JsonProperty(PropertyName = "autorizado")]
        public bool Autorizado { get; set; }

        [JsonProperty(PropertyName = "idinconsistencia")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "cor")]
        public string Cor { get; set; }

        /// <summary>
        /// Looks up the description of the current Tipo in TipoInconsistenciaOrcamento by its enum
        /// name.
        /// </summary>
        public string DescricaoTipo { get { return EnumHelper.GetItemDescription(typeof (TipoInconsistenciaOrcamento), Tipo.ToString()); } }

        [JsonProperty(PropertyName = "mensagemliberacao")]
        public string MensagemLiberacao { get; set; }

        [JsonProperty(PropertyName = "mensagemusuario")]
        public string MensagemUsuario
        {
            get
            {
                return _mensagemUsuario;
            }

            set
            {
                // The value must not be null, since Replace is called on it directly. Example:
                // "a\r\nb" becomes "a<br>b": \r and \f are removed and each \n becomes a <br> tag.
                _mensagemUsuario = value.Replace('\r'.ToString(), string.Empty).Replace('\n'.ToString(), "<br>").Replace('\f'.ToString(),string.Empty);
            }
        }

        [JsonProperty(PropertyName = "modulo")]
        public string Modulo { get; set; }

        [JsonProperty(PropertyName = "motivoobrigatorio")]
        public bool MotivoObrigatorio { get; set; }

        /// <summary>
        /// Has no JsonProperty, so it binds by its own name.
        /// </summary>
        public bool Resposta { get; set; }

        [JsonProperty(PropertyName = "tipoiconsistencia")]
        public TipoInconsistenciaOrcamento Tipo { get; set; }
    }
}
