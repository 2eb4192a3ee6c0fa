/*
 * Plain ContractBase-derived data type holding only a numeric Codigo and a Nome.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class BairroContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }
}
