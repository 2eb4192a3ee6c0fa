/*
 * Plain data carrier for a simplified customer registration, with no base class or logic; every
 * field is a string except DataNascimento, a nullable DateTime that stays null when no birth date
 * is given.
 */
using System;

namespace GalraRo.Domain.Orcamento.Contracts.Cliente
{
	public class CadastroClienteSimplificadoContract
	{
		public string Bairro { get; set; }
		
		public string Celular { get; set; }
		
		public string Cep { get; set; }
		
		public string Cidade { get; set; }
		
		public string Complemento { get; set; }
		
		/// <summary>
		/// CpfCnpj is one string for either document, so no format or length is enforced here.
		/// </summary>
		public string CpfCnpj { get; set; }
		
		public string InscricaoEstadual { get; set; }
		
		public DateTime? DataNascimento { get; set; }
		
		public string Email { get; set; }
		
		public string SiglaEstado { get; set; }
		
		public string Logradouro { get; set; }
		
		public string Nome { get; set; }
		
		public string RazaoSocial { get; set; }
		
		public string Numero { get; set; }
		
		public string Telefone { get; set; }
	}
}
