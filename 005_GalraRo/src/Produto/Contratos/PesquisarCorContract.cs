/*
 * Search filter and result for product colors: color code, product, description and legend
 * filters, with one page of CorProdutoContract returned in CoresProduto.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Data.Pagging;

namespace GalraRo.Produto.Contratos
{
    public class PesquisarCorContract : PesquisaPadraoContract
    {
        public string CodigoCorFabricante { get; set; }

        public string CodigoProduto { get; set; }

        public PageMessage<CorProdutoContract> CoresProduto { get; set; }

        public string DescricaoCor { get; set; }

        public string Legenda { get; set; }
        public dynamic Entities { get; set; }
    }
}
