/*
 * FornecedorContract carries a supplier's data, with Codigo and Nome mapped from the Item paths
 * and with nested communication and address lists. CnpjCpf and CpfCnpj are two separate
 * properties, not aliases.
 */
using GalraRo.Comum.Contratos;
using GalraRo.Core;
using GalraRo.Core.Reflection;
using System.Collections.Generic;

namespace GalraRo.Fornecedor.Contratos
{
	public class FornecedorContract : ContractBase
	{
		public string CnpjCpf { get; set; }

		public string CpfCnpj { get; set; }
		
		[Map("Item.Codigo")]
		public int Codigo { get; set; }

		public string CodigoFabricante { get; set; }

		public string CodigoInterno { get; set; }

		public IList<ComunicacaoContract> Comunicacoes { get; set; }

		public IList<EnderecoPessoaContract> Enderecos { get; set; }

		public string InscricaoEstadual { get; set; }

		[Map("Item.Nome")]
		public string Nome { get; set; }

		public string RazaoSocial { get; set; }
	}
}
