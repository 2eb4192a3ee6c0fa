/*
 * Product search filter with an ordering string plus code, branch, reference, supplier, class,
 * description and state criteria, all held as strings.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Financeiro.Comum.Pesquisa
{
    public class PesquisaProdutoContract : PesquisaPadraoContract
    {
        public string Ordem { get; set; }

        public string Codigo { get; set; }

        public string CodigoFilial { get; set; }

        public string Referencia { get; set; }

        public string Fornecedor { get; set; }

        public string Classe { get; set; }

        public string Descricao { get; set; }

        public string Uf { get; set; }
    }
}
