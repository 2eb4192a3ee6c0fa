/*
 * Repository for ComposicaoFuturo entities; its one custom query returns those whose IdPesquisa
 * equals the given id.
 */
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class ComposicaoFuturoRepository : RepositoryBase<ComposicaoFuturo>,
        IComposicaoFuturoRepository
    {
        public IList<ComposicaoFuturo> ObterListaComposicaoFuturoViaIdPesquisa(int idPesquisa)
        {
            // The query goes through the static DomainBaseRepository<ComposicaoFuturo,
            // IComposicaoFuturoRepository>.Repository, not through this instance, and List() then
            // runs the filter.
            return DomainBaseRepository<ComposicaoFuturo, IComposicaoFuturoRepository>.Repository.SelectQuery<ComposicaoFuturo>(x => x.IdPesquisa == idPesquisa)
                .List();
        }
    }
}
