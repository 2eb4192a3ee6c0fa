/*
 * Loads DespesaVendas entries. ObterTodos runs an unfiltered QueryOver, so it returns every row of
 * the mapped table in no guaranteed order, or an empty list when there are none.
 */
using GalraRo.Data;
using GalraRo.Domain.Orcamento.Interfaces.Repositories.Venda.SimulacaoPreco;
using GalraRo.Entidades.Venda.SimulacaoPreco;
using GalraRo.Spring.Data.NHibernate;
using System.Collections.Generic;

namespace GalraRo.Infrastructure.Data.NH.Orcamento.Repositories.Venda.SimulacaoPreco
{
       public class DespesaVendasRepository : RepositoryBase<DespesaVendas>, IDespesaVendasRepository
       {
              public IList<DespesaVendas> ObterTodos()
              {
                     var despesaVendas = this.Session.QueryOver<DespesaVendas>().List();
                     return despesaVendas;
              }
       }
}
