/*
 * NHibernate QueryOver lookups for Acao entities, run on the Session that RepositoryBase supplies.
 * They list actions that have no Funcionalidade, list the actions of one Funcionalidade by its
 * Codigo, or fetch a single action by Codigo or by Funcionalidade plus Sigla.
 */
using System.Collections.Generic;
using GalraRo.Data;
using GalraRo.Spring.Data.NHibernate;

using GalraRo.Repositorios.Seguranca;
using GalraRo.Entidades.Seguranca;

namespace GalraRo.Seguranca.Repositorios
{
    public class AcaoRepository : RepositoryBase<Acao>, IAcaoRepository
    {
        /// <summary>
        /// Only actions whose Funcionalidade reference is null are returned.
        /// </summary>
        public IList<Acao> Listar()
        {
            return Session.QueryOver<Acao>()
                .WhereRestrictionOn(a => a.Funcionalidade)
                .IsNull
                .List<Acao>();
        }
        public IList<Acao> Listar(int codigoFuncionalidade)
        {
            return Session.QueryOver<Acao>()
                .Where(a => a.Funcionalidade.Codigo == codigoFuncionalidade)
                .List();
        }
        public Acao Obter(int codigo)
        {
            return Session.QueryOver<Acao>()
                .Where(a => a.Codigo == codigo)
                .SingleOrDefault();
        }
        /// <summary>
        /// Take(1) limits the query to one row, so SingleOrDefault returns the first match instead
        /// of throwing when several actions share the Sigla, and null when none match.
        /// </summary>
        public Acao Obter(int codigoFuncionalidade, string sigla)
        {
            return Session.QueryOver<Acao>()
                .Where(q => q.Funcionalidade.Codigo == codigoFuncionalidade)
                .Where(q => q.Sigla == sigla)
                .Take(1)
                .SingleOrDefault();
        }
    }
}
