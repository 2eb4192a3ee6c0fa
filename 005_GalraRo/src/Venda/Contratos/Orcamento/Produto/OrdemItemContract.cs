using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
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
