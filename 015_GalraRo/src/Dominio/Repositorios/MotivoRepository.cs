/*
 * Repository for Motivo that adds a name search to the members inherited from RepositoryBase.
 */
using System.Collections.Generic;
using Spring.Transaction.Interceptor;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using NHibernate.Transform;
using Newtonsoft.Json;
using GalraRo.Comum;
using NHibernate;

namespace GalraRo.Dominio.Repositorios
{
    public class MotivoRepository : GalraRo.Spring.Data.NHibernate.RepositoryBase<Motivo>, IMotivoRepository
    {


        public IList<Motivo> ListarPorNome(string nome)
        {
            Motivo m = null;
            // Case-insensitive prefix match on Nome, so "ab" finds "Abono" and "ABC" but not
            // "Cabo"; the alias m only names the root entity for the restriction.
            return this.Session.QueryOver<Motivo>(() => m)
                         .WhereRestrictionOn(() => m.Nome)
                         .IsInsensitiveLike(nome, NHibernate.Criterion.MatchMode.Start)
                         .List();
        }
    }
}
