using GalraRo.Core;

namespace GalraRo.Comum.Contratos
{
    public class IndicadorContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string Identificador { get; set; }
    }
}
