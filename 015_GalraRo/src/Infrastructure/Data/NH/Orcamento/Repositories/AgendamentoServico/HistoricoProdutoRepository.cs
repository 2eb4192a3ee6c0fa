/*
 * Repository for HistoricoProduto with no members of its own; everything comes from
 * RepositoryBase<HistoricoProduto> and IHistoricoProdutoRepository.
 */
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class HistoricoProdutoRepository : RepositoryBase<HistoricoProduto>,
        IHistoricoProdutoRepository
    {
    }
}
