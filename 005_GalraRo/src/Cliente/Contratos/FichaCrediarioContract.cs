/*
 * One item of a client's credit file, with optional date, value and type plus short and long text.
 */
namespace GalraRo.Cliente.Contratos
{
    public class FichaCrediarioContract : Core.ContractBase
    {
        public int CodigoDadoAdicional { get; set; }
        public System.DateTime? Data { get; set; }
        public string Descricao { get; set; }
        public string Texto { get; set; }
        public string TextoLongo { get; set; }
        /// <summary>
        /// The Map path ends in a method call, ToInt32(), rather than a plain member name.
        /// </summary>
        [Core.Reflection.Map("Tipo.ToInt32()")]
        public int? Tipo { get; set; }
        public double? Valor { get; set; }
    }
}
