/*
 * Gives TipoPesquisa entities a repository with no members of its own; all its data access is
 * inherited from RepositoryBase.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Spring.Data.NHibernate;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda.SimulacaoPreco
{
       public class TipoPesquisaRepository : RepositoryBase<TipoPesquisa>, ITipoPesquisaRepository
       {
       }
}
