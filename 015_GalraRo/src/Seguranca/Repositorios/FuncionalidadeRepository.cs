/*
 * QueryOver lookups for Funcionalidade entities. They select by the Nome of the owning Modulo, by
 * Codigo, or by Sigla, all through the inherited Session.
 */
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Spring.Data.NHibernate;

using GalraRo.Repositorios.Seguranca;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class FuncionalidadeRepository : RepositoryBase<Funcionalidade>, IFuncionalidadeRepository
    {
        public IList<Funcionalidade> ListarPorModulo(string nomeModulo)
        {
            // The alias stays null; QueryOver uses it only to name the joined Modulo, so the Where
            // can filter on its Nome through an inner join.
            Modulo moduloAlias = null;
            return Session.QueryOver<Funcionalidade>()
                .JoinAlias(f => f.Modulo, () => moduloAlias)
                .Where(() => moduloAlias.Nome == nomeModulo)
                .List();
        }
        public Funcionalidade Obter(int codigo)
        {
            return Session.QueryOver<Funcionalidade>()
                .Where(f => f.Codigo == codigo)
                .SingleOrDefault();
        }
        /// <summary>
        /// Take(1) makes SingleOrDefault return the first of several Sigla matches rather than
        /// throw.
        /// </summary>
        public Funcionalidade Obter(string sigla)
        {
            return Session.QueryOver<Funcionalidade>()
                .Where(q => q.Sigla == sigla)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
