/*
 * Holds two version strings, VersaoAplicacao and VersaoDll, both as text.
 */
using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class VersaoContract : ContractBase
    {
        public string VersaoAplicacao { get; set; }
        public string VersaoDll { get; set; }
    }
}
