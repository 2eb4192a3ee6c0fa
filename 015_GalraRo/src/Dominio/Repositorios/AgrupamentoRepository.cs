/*
 * Loads read-only Agrupamento rows for one Grupo value and Papel, in descending code order. Rows
 * are kept only when both their own code and their item code exceed 7, and either flag turns off
 * the read-only mode or the ordering.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data.NHibernate;
using NHibernate;
using System.Collections.Generic;
using NHibernate.Criterion;

namespace GalraRo.Dominio.Repositorios
{
    public class AgrupamentoRepository : RepositoryBase<Agrupamento>, IAgrupamentoRepository
    {
        public IList<Agrupamento> ObterLista(int oidItem, int oidPapel, bool ordernarPeloOidDescendente = true, bool somenteLeitura = true)
        {
            var consulta = Session.QueryOver<Agrupamento>()
                .Where(a => a.Codigo > 7 && a.Item.Codigo > 7)
                .Where(a => a.Grupo == oidItem)
                .Where(a => a.Papel == oidPapel);

            if (somenteLeitura)
                consulta.ReadOnly();

            // With ordering off, no ORDER BY is issued and the row order is left to the database.
            if (ordernarPeloOidDescendente)
                consulta = consulta.OrderBy(a => a.Codigo).Desc;

            var resultado = consulta.List();
            return resultado;
        }
    }
}
