/*
 * Reads the Classificacao rows that belong to one Item, found by the Item's code, through the
 * current NHibernate session.
 */
using System.Data;
using System.Linq;
using FluentNHibernate.Conventions;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Financeiro;
using GalraRo.Entidades.Seguranca;
using GalraRo.Security;
using GalraRo.Comum;
using GalraRo.Web.Cache;
using GalraRo.Core.Logging;
using System.Collections;
using GalraRo.Core;
using GalraRo.Spring.Data.NHibernate;
using GalraRo.Repositorios.Comum;
using System.Collections.Generic;
using NHibernate.Linq;
using Classificacao = GalraRo.Entidades.Comum.Classificacao;
using NHibernate.Util;

namespace GalraRo.Dominio.Repositorios
{
	///	<summary>
	/// Repository de Classificacao
	///	</summary>
	public class ClassificacaoRepository : RepositoryBase<Classificacao>, IClassificacaoRepository
	{
		public IList<Classificacao> ObterPorItem(int oidItem, bool somenteLeitura = true)
		{
			Classificacao classificacaoAlias = null;
			var classificacoes = Session.QueryOver<Classificacao>(() => classificacaoAlias)
				.Where(() => classificacaoAlias.Item.Codigo == oidItem);
				
			// By default the loaded entities are read-only, so NHibernate does not flush changes
			// made to them; pass false when they will be edited.
			if(somenteLeitura)
				classificacoes.ReadOnly();

			return classificacoes.List();
		}
	}
}
