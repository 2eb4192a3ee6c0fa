/*
 * Name and value pair, both held as text, deriving from ContractBase.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ParametroContract : ContractBase
    {
        public string Nome { get; set; }
        public string Valor { get; set; }
    }
}
