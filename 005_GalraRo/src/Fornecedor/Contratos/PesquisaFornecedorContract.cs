/*
 * PesquisaFornecedorContract adds supplier filters to PesquisaPadraoContract. Codigo is a string
 * here, while FornecedorContract has an int Codigo.
 */
using GalraRo.Comum.Contratos;

namespace GalraRo.Fornecedor.Contratos
{
	public class PesquisaFornecedorContract : PesquisaPadraoContract
	{
		public string CategoriaPrestadorDeServicos { get; set; }

		public string CnpjCpf { get; set; }

		public string Codigo { get; set; }

		public string InscricaoEstadual { get; set; }

		public string Nome { get; set; }

		public bool PrestadorDeServicos { get; set; }

		public string RazaoSocial { get; set; }
	}
}
