/*
 * Address owned by a Pessoa, on ItemBase. DefinirCidade looks up or creates the Cidade, then
 * Cidade.DefinirEstado resolves the Estado and Estado.DefinirPais resolves the Pais, each level
 * saving itself after its child. AdicionarClassificacao keeps one Classificacao per category code.
 */
using System.Collections.Generic;
using GalraRo.Comum;
using GalraRo.Comum.Contratos;
using GalraRo.Entidades.Comum;
using System.Linq;
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Comum
{
	public class EnderecoPessoa : ItemBase<EnderecoPessoa, IEnderecoPessoaRepository>
	{
		#region Atributos

		public virtual string Bairro { get; set; }

		public virtual string Cep { get; set; }

		public virtual Cidade Cidade { get; set; }

		public virtual Estado Estado { get; set; }

		public virtual string Complemento { get; set; }

		public virtual string Numero { get; set; }

		public virtual Pessoa Pessoa { get; }

		public virtual string Referencia { get; set; }

		public virtual string Rua { get; set; }

		/// <summary>
		/// Read-only alias of Rua, so the street can be changed only through Rua.
		/// </summary>
		public virtual string Logradouro { get => Rua; }
		#endregion

		public virtual IList<Classificacao> Classificacoes { get; set; }

		#region Construtores

		protected EnderecoPessoa()
			: base(26, 7)
		{
		}

		public EnderecoPessoa(Pessoa pessoa)
			: this()
		{
			Pessoa = pessoa;
		}

		#endregion

		#region Métodos

		public virtual void DefinirCidade(CidadeContract cidade)
		{
			// A null contract or the same city code leaves Cidade untouched and saves nothing.
			if (cidade == null || (Cidade?.Codigo == cidade.Codigo))
				return;

			// A new Cidade copies only Cep, DDD and Nome; its code is not taken from the contract.
			Cidade = DomainBaseRepository<Cidade, ICidadeRepository>.Repository.Get(cidade.Codigo) ??
					 new Cidade
					 {
						 Cep = cidade.Cep,
						 DDD = cidade.DDD,
						 Nome = cidade.Nome,
					 };

			Cidade.DefinirEstado(cidade.Estado);
			if (cidade.CodigoIntegracao.HasValue)
				Cidade.DefinirCodigoIntegracao(cidade.CodigoIntegracao.Value.ToString());

			// The city is saved last, after its state has been resolved and its integration code
			// applied.
			Cidade.SaveOrUpdate();
		}

		public virtual void DefinirCodigoIntegracao(string codigoIntegracao)
		{
			DefinirCodigoItem(codigoIntegracao);
		}

		public virtual void AdicionarClassificacao(ClassificacaoEnderecoPessoaContract classificacaoContract)
		{
			// A null Classificacoes yields null here, so the method goes on to create the list.
			var classificacao = Classificacoes?.FirstOrDefault(c => c.Categoria.Codigo == classificacaoContract.CodigoCategoria);

			if (classificacao != null)
				return;

			// CriarItem is called before Item is read for the new Classificacao.
			CriarItem();
			Classificacoes = Classificacoes ?? new List<Classificacao>();
			var categoria = DomainBaseRepository<Categoria, ICategoriaRepository>.Repository.Get(classificacaoContract.CodigoCategoria);
			// An unknown category throws before any entry is added, though the list may already
			// have been created.
			if (categoria == null)
				throw new Exception($"Não foi possível Classificação, Categoria {classificacaoContract.CodigoCategoria} não foi encontrada");
			classificacao = new Classificacao(Item, categoria);
			Classificacoes.Add(classificacao);
		}

		#endregion
	}
}
