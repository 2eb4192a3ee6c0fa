namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Contrato para ProdutoSimilarContract
    /// </summary>
    public class ProdutoSimilarContract : GalraRo.Core.ContractBase
    {     
        /// <summary>
        /// Similar product offered as an alternative. Preco and PrecoVenda are kept apart.
        /// </summary>
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string Fornecedor { get; set; }

        /// <summary>
        /// Preco na Tabela ProdutoSimilarContract
        /// </summary>
        public double Preco { get; set; }

        /// <summary>
        /// PrecoVenda na Tabela ProdutoSimilarContract
        /// </summary>
        public double PrecoVenda { get; set; }

        /// <summary>
        /// Referencia na Tabela ProdutoSimilarContract
        /// </summary>
        public string Referencia { get; set; }

        /// <summary>
        /// Unidade na Tabela ProdutoSimilarContract
        /// </summary>
        public string Unidade { get; set; }
        /// <summary>
        /// Separate from Unidade, and both can be filled independently.
        /// </summary>
        public string Unidade1 { get; set; }
    }
}
