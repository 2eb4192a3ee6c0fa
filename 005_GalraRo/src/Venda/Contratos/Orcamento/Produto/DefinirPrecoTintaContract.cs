using GalraRo.Core;

namespace GalraRo.Venda.Contratos.Orcamento.Produto
{
    /// <summary>
    /// The paint price to set on a quote item.
    /// </summary>
    public class DefinirPrecoTintaContract : ContractBase
    {
        public string IdentificadorOrcamento { get; set; }
        public int Identificador { get; set; }
        public double Preco { get; set; }
    }
}
