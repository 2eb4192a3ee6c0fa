using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Comum;

namespace GalraRo.Dominio.Repositorios 
{
	///	<summary>
	/// Repository de Comunicacao
	///	</summary>
	public class ComunicacaoRepository : RepositoryBase<Comunicacao>, IComunicacaoRepository
	{
		/// <summary>
		/// Obter dados de comunicações do item.
		/// </summary>
		/// <param name="oidItem">Identificador item.</param>
		/// <param name="tipos">Tipos que serão filtrados.</param>
		/// <param name="somenteLeitura">Se os dados retornados devem ser marcados para somente leitura. Consultas que <b>não</b> irão alterar os dados podem passar true.</param>
		/// <returns>Coletor das informações de comunicação do item.</returns>
		public IList<Comunicacao> Obter(int oidItem, IEnumerable<TipoComunicacao> tipos, bool somenteLeitura = true)
		{
			// Rows whose own code or item code is 7 or lower are always excluded, even when
			// oidItem asks for them.
			var solicitacao = Session.QueryOver<Comunicacao>()

				.Where(c => c.Codigo > 7 && c.Item.Codigo > 7)

				.Where(c => c.Item.Codigo == oidItem);

			if (somenteLeitura)
				solicitacao.ReadOnly();

			// A null tipos returns every type; an empty collection is passed to the IN restriction
			// as is.
			if(tipos != null)
				solicitacao.WhereRestrictionOn(c => c.Tipo).IsInG(tipos);

			// Results come ordered by type.
			solicitacao = solicitacao.OrderBy(c => c.Tipo).Asc;

			IList<Comunicacao> comunicacoes = solicitacao.List();

            return comunicacoes;
        }
	}
}
