using GalraRo.Domain.Orcamento.Entities.Seguranca;
using GalraRo.Entidades.Seguranca;
using GalraRo.Repositorios.Seguranca;
using GalraRo.Spring.Data.NHibernate;
using NHibernate.Criterion;

namespace GalraRo.Seguranca.Repositorios
{
    /// <summary>
    /// Sessions of use of the workstations; an open one has Situacao 1 (3 once closed at logoff).
    /// </summary>
    public class SessaoDeUsoRepository : RepositoryBase<SessaoDeUso>, ISessaoDeUsoRepository
    {
        public int ObterQuantidadeSessoesAtivas()
        {
            return Session.QueryOver<SessaoDeUso>().Where(s => s.Situacao == 1).RowCount();
        }

        /// <summary>
        /// The newest open session that an application session of this station belongs to; 0 when there is none.
        /// </summary>
        public int ObterSessaoUsoCorrente(string nomeEstacao)
        {
            var daEstacao = QueryOver.Of<SessaoAplicativo>().Where(a => a.Estacao == nomeEstacao).Select(a => a.OidSessaoDeUso);
            return Session.QueryOver<SessaoDeUso>()
                .Where(s => s.Situacao == 1)
                .WithSubquery.WhereProperty(s => s.Oid).In(daEstacao)
                .OrderBy(s => s.Oid).Desc
                .Select(s => s.Oid)
                .Take(1)
                .SingleOrDefault<int>();
        }
    }
}
