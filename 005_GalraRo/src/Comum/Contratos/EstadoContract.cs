/*
 * Data type for a state with a numeric Codigo, an optional CodigoIntegracao, Nome, Sigla and the
 * nested PaisContract.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class EstadoContract : ContractBase
    {
        public int Codigo { get; set; }
        public int? CodigoIntegracao { get; set; }
        public string Nome { get; set; }
        public string Sigla { get; set; }
        public PaisContract Pais { get; set; }
    }
}
