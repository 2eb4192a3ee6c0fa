/*
 * Data type with a numeric Codigo, a Sigla and a Nome.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class UnidadeMedidaContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Sigla { get; set; }
        public string Nome { get; set; }
    }
}
