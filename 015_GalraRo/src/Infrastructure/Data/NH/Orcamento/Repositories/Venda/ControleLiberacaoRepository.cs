/*
 * Repository for ControleLiberacao with no members of its own: everything it offers comes from
 * RepositoryBase<ControleLiberacao>, and the empty constructor adds nothing to creation.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Entities.Venda.Orcamento;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.Orcamento;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda
{
    internal class ControleLiberacaoRepository : RepositoryBase<ControleLiberacao>, IControleLiberacaoRepository
    {
        public ControleLiberacaoRepository()
        {
        }
    }
}
