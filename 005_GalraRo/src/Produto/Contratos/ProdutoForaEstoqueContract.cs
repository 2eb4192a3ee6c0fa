using GalraRo.Core;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// COntrato para Produto Fora de Estoque
    /// </summary>
    public class ProdutoForaEstoqueContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Código do Produto Fora de Estoque
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Descrição do Produto Fora de Estoque
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Preço unitário do Produto Fora de Estoque
        /// </summary>
        public double PrecoUnitario { get; set; }

        /// <summary>
        /// Quantidade de Produto do Produto Fora de Estoque
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Flag de Produto Selecionado na Tela Produtos Fora de Estoque
        /// </summary>
        public bool selecionado { get; set; }

        /// <summary>
        /// Unidade do Produto Fora de Estoque
        /// </summary>
        public string Unidade { get; set; }
    }
}
