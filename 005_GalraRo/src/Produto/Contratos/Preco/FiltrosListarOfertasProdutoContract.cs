using System.Collections.Generic;
using GalraRo.Comum.Contratos;

namespace GalraRo.Produto.Contratos.Preco
{
    /// <summary>
    /// Filter for listing a product's price offers by branch and sale area.
    /// </summary>
    public class FiltrosListarOfertasProdutoContract : PesquisaPadraoContract
    {
        public string CodigoFilial { get; set; }

        public string CodigoProduto { get; set; }

        /// <summary>
        /// Códigos das Áreas de Venda que serão filtradas. Se vazio, filtra de todas as áreas de venda.
        /// </summary>
        public IList<int> CodigosAreaVenda { get; set; }

        /// <summary>
        /// Verdadeiro: Filtrar somente ofertas ativas(DataInicial e DataFinal ok). Falso: Listar todas.
        /// </summary>
        public bool SomenteOfertasAtivas { get; set; } = true;
    }
}
