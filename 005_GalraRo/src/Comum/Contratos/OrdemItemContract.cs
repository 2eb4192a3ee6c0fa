using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    /// <summary>
    /// The position wanted for a quotation item.
    /// </summary>
    public class OrdemItemContract : ContractBase
    {
        public int Identificador { get; set; }
        public int OrdemItem { get; set; }
    }
}
