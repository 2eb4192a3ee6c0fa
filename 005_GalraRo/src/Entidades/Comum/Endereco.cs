/*
 * Address entity on a base with a rules interface. It is filled through chainable Set methods that
 * return the same instance. Oid, OidEndereco and Rua are aliases whose setters also write Codigo
 * or Logradouro. DescricaoClassificacoes and PermitirEditar derive read-only values from
 * Classificacoes. ValidarEnderecosIguais compares two addresses after normalizing their text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using GalraRo.Comum;
using GalraRo.Core.Enums;
using GalraRo.Regras.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using Spring.Util;

namespace GalraRo.Entidades.Comum
{
	public class Endereco : DomainBase<Endereco, IEnderecoRepository, IEnderecoRules>
	{
		#region Atributos

		private int _oid;

		private int _oidEndereco;

		public virtual string Bairro { get; set; }

		public virtual string Cep { get; set; }

		public virtual Cidade Cidade { get; set; }

		public virtual IList<TipoClassificacaoEndereco> Classificacoes { get; set; }

		public virtual int Codigo { get; set; }

		public virtual string Complemento { get; set; }

		/// <summary>
		/// Joins the enum descriptions and puts ", " before every entry except the first. For two
		/// entries A and B, the result is "descA, descB". A null or empty list gives null, not an
		/// empty string.
		/// </summary>
		public virtual string DescricaoClassificacoes
		{
			get
			{
				if (Classificacoes == null || !Classificacoes.Any()) return null;
				var valores = new StringBuilder();
				var copiaString = string.Empty;
				foreach (TipoClassificacaoEndereco t in Classificacoes)
				{
					valores.Append(copiaString + EnumHelper.GetItemDescription(t.GetType(), t.ToString()));
					if (string.IsNullOrEmpty(copiaString)) copiaString = ", ";
				}
				return valores.ToString();
			}
		}

		public virtual Estado Estado { get; set; }

		public virtual string Logradouro { get; set; }

		public virtual string Numero { get; set; }

		public virtual int Oid
		{
			get { return _oid; }
			set
			{
				_oid = value;
				Codigo = value;
			}
		}

		/// <summary>
		/// Like Oid, this setter also overwrites Codigo, so when both are set, Codigo holds the
		/// value assigned last.
		/// </summary>
		public virtual int OidEndereco
		{
			get { return _oidEndereco; }
			set
			{
				_oidEndereco = value;
				Codigo = value;
			}
		}

		public virtual bool PermitirEditar
		{
			// Editing is allowed when the BLOQ_END_COB_ORCAMENTO parameter does not equal "S", or
			// when a list exists with no Cobranca entry. With the parameter at "S", a null list
			// blocks editing and an empty list allows it.
			get { return !Parametro.Igual("BLOQ_END_COB_ORCAMENTO", "S", false) || (Classificacoes != null && Classificacoes.All(c => c != TipoClassificacaoEndereco.Cobranca)); }
		}

		public virtual string Referencia { get; set; }

		/// <summary>
		/// Writing Rua also writes Logradouro, but a later write to Logradouro leaves Rua
		/// unchanged.
		/// </summary>
		public virtual string Rua
		{
			get { return _rua; }
			set
			{
				_rua = value;
				Logradouro = value;
			}
		}

		private string _rua;
		#endregion

		#region Métodos

		public virtual void AdicionarClassificacao(TipoClassificacaoEndereco tipoClassificacao)
		{
			// The list is created on first use, and duplicate classifications are not checked.
			Classificacoes = Classificacoes ?? new List<TipoClassificacaoEndereco>();
			Classificacoes.Add(tipoClassificacao);
		}

		public virtual Endereco SetBairro(string bairro)
		{
			Bairro = bairro;
			return this;
		}

		public virtual Endereco SetCep(string cep)
		{
			Cep = cep;
			return this;
		}

		/// <summary>
		/// A new Cidade holding only the code replaces the current one when none is set or the code
		/// differs; a Cidade with the same code keeps its loaded data.
		/// </summary>
		public virtual Endereco SetCidade(int codigoCidade)
		{
			if (Cidade == null || Cidade.Codigo != codigoCidade)
				Cidade = new Cidade(codigoCidade);
			return this;
		}

		public virtual Endereco SetClassificacoes(IList<TipoClassificacaoEndereco> classificacoes)
		{
			Classificacoes = classificacoes;
			return this;
		}

		public virtual Endereco SetComplemento(string complemento)
		{
			Complemento = complemento;
			return this;
		}

		/// <summary>
		/// Same rule as SetCidade: the Estado is rebuilt from the code only when it is missing or
		/// its code differs.
		/// </summary>
		public virtual Endereco SetEstado(int codigoEstado)
		{
			if (Estado == null || Estado.Codigo != codigoEstado)
				Estado = new Estado(codigoEstado);
			return this;
		}

		public virtual Endereco SetLogradouro(string logradouro)
		{
			Logradouro = logradouro;
			return this;
		}

		public virtual Endereco SetNumero(string numero)
		{
			Numero = numero;
			return this;
		}

		public virtual Endereco SetReferencia(string referencia)
		{
			Referencia = referencia;
			return this;
		}

		public virtual Endereco SetTipo(ClassificacaoEndereco tipo)
		{
			return this;
		}

		/// <summary>
		/// segundoEndereco is dereferenced without a check. Every text field is trimmed and
		/// upper-cased, and null or empty becomes empty before the comparison.
		/// </summary>
		public virtual bool ValidarEnderecosIguais(Endereco segundoEndereco)
		{
			var enderecosIguais = true;
			var cidadeEnd = Cidade;
			var cidadeSegEnd = segundoEndereco.Cidade;
			var codCidade = Cidade != null ? Cidade.Codigo : 0;
			var nomeCidade = Cidade == null ? string.Empty : string.IsNullOrEmpty(Cidade.Nome) ? string.Empty : Cidade.Nome.ToUpper().Trim();
			var endereco = string.IsNullOrEmpty(Logradouro) ? string.Empty : Logradouro.ToUpper().Trim();
			var cep = string.IsNullOrEmpty(Cep) ? string.Empty : Cep.ToUpper().Trim();
			var numero = string.IsNullOrEmpty(Numero) ? string.Empty : Numero.ToUpper().Trim();
			var complemento = string.IsNullOrEmpty(Complemento) ? string.Empty : Complemento.ToUpper().Trim();
			var bairro = string.IsNullOrEmpty(Bairro) ? string.Empty : Bairro.ToUpper().Trim();
			var codCidadeSegundo = segundoEndereco.Cidade != null ? segundoEndereco.Cidade.Codigo : 0;
			var nomeCidadeSeg = segundoEndereco.Cidade == null ? string.Empty : string.IsNullOrEmpty(segundoEndereco.Cidade.Nome) ? string.Empty : segundoEndereco.Cidade.Nome.ToUpper().Trim();
			var enderecoSeg = string.IsNullOrEmpty(segundoEndereco.Logradouro) ? string.Empty : segundoEndereco.Logradouro.ToUpper().Trim();
			var cepSeg = string.IsNullOrEmpty(segundoEndereco.Cep) ? string.Empty : segundoEndereco.Cep.ToUpper().Trim();
			var numeroSeg = string.IsNullOrEmpty(segundoEndereco.Numero) ? string.Empty : segundoEndereco.Numero.ToUpper().Trim();
			var complementoSeg = string.IsNullOrEmpty(segundoEndereco.Complemento) ? string.Empty : segundoEndereco.Complemento.ToUpper().Trim();
			var bairroSeg = string.IsNullOrEmpty(segundoEndereco.Bairro) ? string.Empty : segundoEndereco.Bairro.ToUpper().Trim();

			// Cities match by code only when both codes are above 7 and equal; otherwise the
			// normalized names decide. Codes 3 and 3 with names "X" and "Y" therefore differ, and
			// two missing cities count as equal.
			var cidadeEhIgual = codCidade > 7 && codCidadeSegundo > 7 && codCidade == codCidadeSegundo;
			if (!cidadeEhIgual)
				cidadeEhIgual = nomeCidade.Equals(nomeCidadeSeg);

			// Dots and hyphens are removed from the CEP, so "12.345-678" matches "12345678".
			// Street, number, complement and bairro must match exactly after normalizing.
			var enderecoEhIgual = endereco.Equals(enderecoSeg)
				&& cep.Replace(".", string.Empty).Replace("-", string.Empty).Equals(cepSeg.Replace(".", string.Empty)
				.Replace("-", string.Empty)) && numero.Equals(numeroSeg)
				&& complemento.Equals(complementoSeg) && bairro.Equals(bairroSeg);


			// When the names differ but both cities are set, they still count as equal only when
			// the codes are set (above 7) and the same.
			if (!cidadeEhIgual)
			{
				if (cidadeEnd != null && cidadeSegEnd != null)
					cidadeEhIgual = (cidadeEnd.Codigo > 7 || cidadeSegEnd.Codigo > 7) && cidadeEnd.Codigo == cidadeSegEnd.Codigo;
			}

			// Estado and Referencia take no part in the comparison; only the address text and the
			// city decide.
			enderecosIguais = enderecoEhIgual && cidadeEhIgual;

			return enderecosIguais;
		}

		#endregion
	}
}
