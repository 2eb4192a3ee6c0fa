/*
 * Customer segment with a numeric code and a name, mapped to the JSON keys oid and nome.
 */
using Newtonsoft.Json;
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Cliente
{
    public class Segmento : DomainBase<Segmento, IClienteRepository, IClienteRules>
    {
        #region Construtor
        public Segmento()
        {
        }

        /// <summary>
        /// Builds a segment from its code alone by calling SetCodigo; Nome stays null until it is
        /// set.
        /// </summary>
        public Segmento(double codigo)
        {
            SetCodigo(codigo);
        }
        #endregion

        #region Propriedades
        [JsonProperty("oid")]
        public double Codigo { get; set; }
        [JsonProperty("nome")]
        public string Nome { get; set; }
        #endregion

        #region Métodos Privados

        /// <summary>
        /// Método para definir o código do segmento.
        /// </summary>
        /// <param name="codigo"></param>
        public void SetCodigo(double codigo)
        {
            // Assigns Codigo with no check, the same as setting the property directly.
            Codigo = codigo;
        }
        #endregion
    }
}
