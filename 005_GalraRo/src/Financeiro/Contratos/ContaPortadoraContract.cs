/*
 * Pairs a carrier account's numeric code with its name.
 */
using GalraRo.Core;

namespace GalraRo.Financeiro.Contratos
{
    public class ContaPortadoraContract : ContractBase
    {
        public int Codigo { get; set; }

        public string Nome { get; set; }
    }
}
