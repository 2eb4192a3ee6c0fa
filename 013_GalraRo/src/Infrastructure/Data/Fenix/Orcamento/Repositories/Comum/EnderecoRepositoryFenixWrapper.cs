/*
 * Looks up addresses through the remote Fenix integration instead of the local database. Each
 * method opens an InvokeContext2 for the current user, creates a remote session instance by class
 * name, and calls remote methods by their string names on that session. The two list methods run
 * their remote calls inside ApplicationCache.Cachear delegates. The CEP lookup reads each address
 * field with its own remote getter call.
 */
using GalraRo.Data.Pagging;
using GalraRo.Entidades.Comum;
using GalraRo.Integracao.Fenix;
using GalraRo.Repositorios.Comum;
using GalraRo.Web.Cache;
using System;
using System.Collections.Generic;
using System.Linq;
using Spring.Context;
using Spring.Context.Support;
using GalraRo.Infrastructure.Data;
using GalraRo.Repositorios;
using NHibernate.Criterion;


namespace GalraRo.Infrastructure.Data.Fenix.Orcamento.Repositories.Comum
{
	public class EnderecoRepositoryFenixWrapper : RepositoryBase, IEnderecoRepository
	{
		private const string EnderecoClasse = "Endereco";

		private const string EnderecoClienteClasse = "EnderecoCliente";

		public IList<Bairro> ListarBairrosPreCadastrados(string bairro = null)
		{
			// A missing page or a missing entity list gives null rather than an empty list. bairro
			// is passed to Cachear together with the loader and is also the only argument sent to
			// ObterListaBairros.
			return ApplicationCache.Cachear(bairro, () =>
			{
				using (InvokeContext2 context = InvokeContext2.GetForCurrentUser())
				{
					Guid session = context.CreateSessionInstance(EnderecoClasse)._(false);

					return context.CallInstanceMethodGetPageMessage<Bairro>(session, "ObterListaBairros", new object[] {bairro})._(false)?.Entities?.ToList();
				}
			});
		}

		public IList<ClassificacaoEndereco> ListarClassificacoes()
		{
			// Unlike the neighbourhood list, no filter argument is passed to Cachear or to the
			// remote call.
			return ApplicationCache.Cachear(() =>
			{
				using (InvokeContext2 context = InvokeContext2.GetForCurrentUser())
				{

					Guid session = context.CreateSessionInstance(EnderecoClienteClasse)._(false);

					List<ClassificacaoEndereco> result = context.CallInstanceMethodGetPageMessage<ClassificacaoEndereco>(session, "ObterListaClassificacao")._(false)?.Entities?.ToList();

					return result;
				}
			});
		}

		/// <summary>
		/// Returns null when the CEP is blank or the OBTER_ENDERECO_AUTOMATICAMENTE_PELO_CEP
		/// parameter is not "S".
		/// </summary>
		public Endereco ObterEnderecoPorCep(string cep)
		{
			if (string.IsNullOrWhiteSpace(cep))
				return null;

			if (!Parametro.Igual("OBTER_ENDERECO_AUTOMATICAMENTE_PELO_CEP", "S", false))
				return null;

			// Strips the mask characters, so "12.345-678" becomes "12345678".
			cep = cep.Replace(".", string.Empty).Replace("-", string.Empty);

			using (InvokeContext2 context = InvokeContext2.GetForCurrentUser())
			{
				Guid guidPropriedadeCep = context.CreateSessionInstance("CEP")._(false);

				bool? definirValor = context.CallInstanceMethod<bool?>(guidPropriedadeCep, "DefinirValor", new object[] {cep})._(false);

				// A null or false reply means the remote side rejected the CEP, so no field
				// getters are called.
				if (definirValor == null || definirValor == false)
					return null;

				Endereco endereco = new Endereco
				{
					Cep = cep,
					Logradouro =
						$"{context.CallInstanceMethod<string>(guidPropriedadeCep, "ObterTipoLogradouro")._(false).Trim()} {context.CallInstanceMethod<string>(guidPropriedadeCep, "ObterLogradouro")._(false).Trim()}",
					Cidade = new Cidade
					{
						Codigo = context.CallInstanceMethod<int>(guidPropriedadeCep, "ObterOIDCidade")._(false),
						Nome = context.CallInstanceMethod<string>(guidPropriedadeCep, "ObterCidade")._(false)
					},
					Bairro = context.CallInstanceMethod<string>(guidPropriedadeCep, "ObterBairro")._(false),
					Estado = new Estado
					{
						Codigo = context.CallInstanceMethod<int>(guidPropriedadeCep, "ObterOIDUF")._(false),
						Sigla = context.CallInstanceMethod<string>(guidPropriedadeCep, "ObterUF")._(false)
					}
				};

				return endereco;
			}
		}
	}
}
