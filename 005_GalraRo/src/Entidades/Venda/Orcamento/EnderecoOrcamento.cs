/*
 * Extends Endereco for JSON binding of an Orcamento address. The three Selecionado flags also add
 * their classification to Classificacoes, and write-only properties for city code, city name,
 * state code and UF create or update Cidade and Estado. The order in which JSON keys are applied
 * matters: once "uf" has created an Estado, "oidestado" is ignored, while "oidcidade" and "cidade"
 * keep each other's data in either order.
 */
using System.Collections.Generic;
using System.Linq;
using GalraRo.Comum;
using GalraRo.Entidades.Comum;
using Newtonsoft.Json;

namespace GalraRo.Entidades.Venda.Orcamento
{
    public class EnderecoOrcamento : Endereco
    {
        private bool _cobranca;
        private bool _entrega;
        private bool _faturamento;

        [JsonProperty(PropertyName = "SelecionadoCobranca")]
        public bool Cobranca
        {
            get
            {
                return _cobranca;
            }

            // Setting the flag to true adds the Cobranca classification only once. Setting it to false
            // does not remove the classification.
            set
            {
                _cobranca = value;

                Classificacoes = Classificacoes ?? new List<TipoClassificacaoEndereco>();

                if (value && Classificacoes.All(c => c != TipoClassificacaoEndereco.Cobranca))
                    Classificacoes.Add(TipoClassificacaoEndereco.Cobranca);
            }
        }

        [JsonProperty(PropertyName = "oidcidade")]
        public int CodigoCidade
        {
            set
            {
                // Creates the city from the code, keeping any name already set.
                Cidade = new Cidade(value) { Nome = Cidade?.Nome };
            }
        }

        [JsonProperty(PropertyName = "oidestado")]
        public int CodigoEstado
        {
            set
            {
                // An existing Estado is kept and the code is discarded.
                Estado = Estado ?? new Estado(value);
            }
        }

        [JsonProperty(PropertyName = "cor")]
        public string Cor { get; set; }

        [JsonProperty(PropertyName = "SelecionadoEntrega")]
        public bool Entrega
        {
            get
            {
                return _entrega;
            }

            set
            {
                _entrega = value;

                // The list is created when missing, so a flag applied before any classification is
                // set still records its entry.
                Classificacoes = Classificacoes ?? new List<TipoClassificacaoEndereco>();

                // Entrega is added at most once, and setting the flag to false leaves it in the
                // list.
                if (value && Classificacoes.All(c => c != TipoClassificacaoEndereco.Entrega))
                    Classificacoes.Add(TipoClassificacaoEndereco.Entrega);
            }
        }

        [JsonProperty(PropertyName = "SelecionadoFaturamento")]
        public bool Faturamento
        {
            get
            {
                return _faturamento;
            }

            set
            {
                _faturamento = value;

                Classificacoes = Classificacoes ?? new List<TipoClassificacaoEndereco>();

                // Faturamento follows the same rule: it is added at most once and never removed
                // here.
                if (value && Classificacoes.All(c => c != TipoClassificacaoEndereco.Faturamento))
                    Classificacoes.Add(TipoClassificacaoEndereco.Faturamento);
            }
        }

        [JsonProperty(PropertyName = "cidade")]
        public string NomeCidade
        {
            set
            {
                // Sets the name on the existing city, or on a new one if there is none.
                Cidade = Cidade ?? new Cidade();
                Cidade.Nome = value;
            }
        }

        /// <summary>
        /// The Permitir flags are plain values, separate from the Selecionado flags, and they do
        /// not touch Classificacoes.
        /// </summary>
        [JsonProperty(PropertyName = "cobranca")]
        public bool PermitirCobranca { get; set; }

        [JsonProperty(PropertyName = "entrega")]
        public bool PermitirEntrega { get; set; }

        [JsonProperty(PropertyName = "faturamento")]
        public bool PermitirFaturamento { get; set; }
        /// <summary>
        /// No JsonProperty, so the JSON key is the property's own name.
        /// </summary>
        public string Tipo { get; set; }

        [JsonProperty(PropertyName = "uf")]
        public string Uf
        {
            set
            {
                // When this runs before CodigoEstado, the Estado created here has no code, and the
                // later code is discarded.
                Estado = Estado ?? new Estado();
                Estado.Sigla = value;
            }
        }
    }
}
