/*
 * Holds a branch's company name and CNPJ for a user.
 */
namespace GalraRo.Domain.Orcamento.Contracts.Usuario
{
	public class DadosFilialUsuarioContract
	{

		public string RazaoSocial { get; set; }
		
		public string CNPJ { get; set; }
	}
}
