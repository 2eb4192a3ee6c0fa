/*
 * Provides ContaContabil persistence only through the inherited RepositoryBase members and adds no
 * queries of its own.
 */
using NHibernate;
using NHibernate.Criterion;
using GalraRo.Entidades.Contabilidade;
using GalraRo.Repositorios.Contabilidade;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Contabilidade.Repositorios
{
	public class ContaContabilRepository : RepositoryBase<ContaContabil>, IContaContabilRepository
	{
	}
}
