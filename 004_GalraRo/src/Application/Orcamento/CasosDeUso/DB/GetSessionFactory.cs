/*
 * Fetches the "SessionFactory" object from ObjectFactory; the as-cast yields null when its type is
 * not ISessionFactory.
 */
using GalraRo.Spring;
using NHibernate;

namespace GalraRo.Application.Orcamento.CasosDeUso.DB
{
    public class GetSessionFactory
    {
        public ISessionFactory _() => ObjectFactory.GetObject("SessionFactory") as ISessionFactory;
    }
}
