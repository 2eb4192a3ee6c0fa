using GalraRo.Core.Reflection;
using GalraRo.Core;
using System.ComponentModel.DataAnnotations;

namespace GalraRo.Produto.Contratos
{
    /// <summary>
    /// Holds an image reference for a product, listed through ProdutoContract.Imagens.
    /// </summary>
    public class ImagemProdutoContract : GalraRo.Core.ContractBase
    {
        /// <summary>
        /// Caminho no Bando de dados da Imagem do Produto
        /// </summary>
        public string Caminho { get; set; }
        /// <summary>
        /// Nome da Imagem do Produto
        /// </summary>
        public string Nome { get; set; }

    }

}
