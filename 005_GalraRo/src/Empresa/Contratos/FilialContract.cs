/*
 * Transfer contract for a branch with address and contact data. Map attributes tie several
 * properties to paths under Pessoa, and EnderecoComercial and Endereco both use the same path.
 */
using System;
using GalraRo.Core;
using GalraRo.Core.Reflection;

namespace GalraRo.Empresa.Contratos
{
	public class FilialContract : ContractBase
	{
        public string Codigo { get; set; }
        [Map("Pessoa.EnderecoComercial")]
        public Comum.Contratos.EnderecoPessoaContract EnderecoComercial { get; set; }
        [Map("Pessoa.EnderecoComercial")]
        public Comum.Contratos.EnderecoPessoaContract Endereco { get; set; }
        [Map("Pessoa.InscricaoEstadual")]
        public string InscricaoEstadual { get; set; }
        [Map("Pessoa.Telefone")]
        public string Telefone { get; set; }
        [Map("Pessoa.Celular")]
        public string Celular { get; set; }

        public string Identificador { get; set; }
        public string Nome { get; set; }
        public string RazaoSocial { get; set; }
        public int Oid { get; set; }

        public string Descricao
        {
            get
            {
                // Example: Codigo "01" and Nome "Centro" give "01-Centro"; a null, empty or
                // all-blank Codigo gives just Nome.
                return (!string.IsNullOrEmpty(Codigo) && Codigo != null && !Codigo.Trim().Equals(string.Empty)) ?
                    Codigo + "-" + Nome : Nome;
            }
        }

    }
}
