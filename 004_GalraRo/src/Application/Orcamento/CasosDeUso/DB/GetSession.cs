/*
 * Opens a new NHibernate session from the registered session factory on every call.
 */
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.DB
{
    public class GetSession
    {
        public ISession _() => new GetSessionFactory()._().OpenSession();
    }
}
