/*
 * Loads price-simulation Composicao rows through NHibernate. ObterPeloOidPesquisa returns every
 * composition whose OidPesquisa equals the given value, as an empty list when none match.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda.SimulacaoPreco
{
       public class ComposicaoRepository : RepositoryBase<Composicao>, IComposicaoRepository
       {
              public IList<Composicao> ObterPeloOidPesquisa(int oidPesquisa)
              {
                     var composicoesPesquisadas = this.Session.QueryOver<Composicao>().Where(x => x.OidPesquisa == oidPesquisa).List();
                     return composicoesPesquisadas;
              }
       }
}
