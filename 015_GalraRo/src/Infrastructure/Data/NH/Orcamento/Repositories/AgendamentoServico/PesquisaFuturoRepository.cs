/*
 * Finds PesquisaFuturo records that are not yet tied to a current search.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using GalraRo.Domain.Orcamento.Entities.AgendamentoServico;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.AgendamentoServico;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.AgendamentoServico
{
    public class PesquisaFuturoRepository : RepositoryBase<PesquisaFuturo>, IPesquisaFuturoRepository
    {
        public IList<PesquisaFuturo> ObterPesquisaNaoInserida()
        {
            // Both 0 and null count as unset in OidPesquisaAtual, so records holding either value
            // are returned.
            var result = SelectQuery<PesquisaFuturo>(x => x.OidPesquisaAtual == 0 || x.OidPesquisaAtual == null).List();

            return result;
        }
    }
}
