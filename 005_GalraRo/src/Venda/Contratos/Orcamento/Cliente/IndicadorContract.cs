/*
 * A referrer as listed for selection: code, name and identifier.
 */
using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Cliente
{
    public class IndicadorContract : ContractBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public string Identificador { get; set; }
    }
}
