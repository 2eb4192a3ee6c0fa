/*
 * Looks up cities (Cidade) of one state by its numeric code, each query joining the city's Item so
 * results can be sorted by the Item's Nome. One overload goes through ApplicationCache keyed by
 * the state code, another skips the cache, and a third filters by a normalized name with a second
 * try when the name holds "ç". ObterCidade demands exactly one exact-name match and turns zero or
 * several matches into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using GalraRo.Web.Cache;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Dominio.Repositorios;

namespace GalraRo.Dominio.Repositorios 
{
	///	<summary>
	/// Repository de Cidade
	///	</summary>
    public class CidadeRepository : RepositoryBase<Cidade>, ICidadeRepository
    {

        /// <summary>
        /// Lista todas as cidades do estado informado
        /// </summary>
        /// <param name="codigoEstado">Código do estado</param>
        public IList<Cidade> ListarCidadesPorEstado(int codigoEstado)
        {
            // The state code is the cache key, and the lambda is what produces the list handed to
            // ApplicationCache.Cachear.
            return ApplicationCache.Cachear<int, IList<Cidade>>(codigoEstado, () =>
            {
                // ci and it are never assigned; they only serve as aliases that the QueryOver
                // lambdas refer to, with it bound to the joined Item.
                Cidade ci = null;
                Item it = null;

                return Session.QueryOver<Cidade>(() => ci)
                    .JoinAlias(() => ci.Item, () => it)
                    .Where(() => ci.Estado.Codigo == codigoEstado)
                    .OrderBy(() => it.Nome).Asc.List();
            });
        }



		public IList<Cidade> ListarCidadesPorEstado(int codigoEstado, string nomeCidade)
		{
			Cidade ci = null;
			Item it = null;

			var queryOver = Session.QueryOver<Cidade>(() => ci)
					.JoinAlias(() => ci.Item, () => it)
					.Where(() => ci.Estado.Codigo == codigoEstado);

			// A null or empty name leaves only the state filter, so every city of the state is
			// returned.
			if (!string.IsNullOrEmpty(nomeCidade))
			{
				// The name is trimmed and lower-cased before the equality test.
				nomeCidade = nomeCidade.Trim().ToLower();
				queryOver.Where(() => ci.Nome == nomeCidade);
			}

			var cidades = queryOver
				.OrderBy(() => it.Nome).Asc.List();


			// Second try only when the first found nothing and the name has "ç": " Açu " became
			// "açu", and now "au" is searched.
			if ((cidades == null || cidades.Count == 0) && !string.IsNullOrEmpty(nomeCidade) && nomeCidade.Contains("ç"))
			{
				nomeCidade = nomeCidade.Replace("ç", "");
				

				return Session.QueryOver<Cidade>(() => ci)
					.JoinAlias(() => ci.Item, () => it)
					.Where(() => ci.Estado.Codigo == codigoEstado)
					// Tenta localizar cidade pelo nome
					.Where(() => ci.Nome == nomeCidade)
					.OrderBy(() => it.Nome).Asc.List();
			}
			else
				return cidades;
		}


		public IList<Cidade> ListarCidadesPorEstadoSemCache(int codigoEstado)
        {
            Cidade ci = null;
            Item it = null;

            return Session.QueryOver<Cidade>(() => ci)
                    .JoinAlias(() => ci.Item, () => it)
                    .Where(() => ci.Estado.Codigo == codigoEstado)
                    .OrderBy(() => it.Nome).Asc.List();
        }

		/// <summary>
		/// The name is compared exactly as given, with no trimming or lower-casing.
		/// </summary>
		public Cidade ObterCidade(int codigoEstado, string nomeCidade)
		{
			Cidade ci = null;
			Item it = null;

			IList<Cidade> cidades = Session.QueryOver<Cidade>(() => ci)
				.JoinAlias(() => ci.Item, () => it)
				.Where(() => ci.Estado.Codigo == codigoEstado)
				// Tenta localizar cidade pelo nome
				.And(() => ci.Nome == nomeCidade)
				.OrderBy(() => it.Nome).Asc.List();

			// Zero matches throw RegisterNotFoundException and more than one throw
			// DomainLayerException, so a return always means exactly one city.
			if (cidades.Count == 0)
				throw new RegisterNotFoundException("Nenhuma cidade foi encontrado com o nome informado, no estado informado.");

			if (cidades.Count > 1)
				throw new  DomainLayerException("Mais de uma cidade encontrada com o mesmo nome. Não será possível prosseguir com o cadastro.");

			return cidades.First();
		}

	}
}
