/*
 * Supplier search filter by code, name, CNPJ/CPF, state registration and corporate name. A bool
 * selects service providers, and a string gives their category.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Financeiro.Comum.Pesquisa
{
    public class PesquisaFornecedorContract : PesquisaPadraoContract
    {
        public string Codigo { get; set; }

        public string Nome { get; set; }

        public string CnpjCpf { get; set; }

        public string InscricaoEstadual { get; set; }

        public string RazaoSocial { get; set; }

        public bool PrestadorDeServicos { get; set; }

        public string CategoriaPrestadorDeServicos { get; set; }
    }
}
