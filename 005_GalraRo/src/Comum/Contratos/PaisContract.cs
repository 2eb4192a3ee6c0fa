/*
 * Data type for a country with a numeric Codigo, an optional CodigoIntegracao, and Nome, Sigla and
 * DDI as text.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class PaisContract : ContractBase
    {
        public int Codigo { get; set; }
        public int? CodigoIntegracao { get; set; }
        public string Nome { get; set; }
        public string Sigla { get; set; }
        public string DDI { get; set; }
    }
}
