/*
 * Data type that links a numeric CodigoItem and its NomeItem to a ValorParametro held as text.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class ParametroPorCadastroContract : ContractBase
    {
        public int CodigoItem { get; set; }
        public string NomeItem { get; set; }
        public string ValorParametro { get; set; }
    }
}
