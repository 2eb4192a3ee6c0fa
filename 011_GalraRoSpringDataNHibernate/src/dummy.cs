/*
 * Creates an NHibernate SysCache instance in a method with no result.
 */
namespace GalraRo.Spring.Data.NHibernate
{
    using global::NHibernate.Caches.SysCache;

    public class dummy
    {
        public void Cache()
        {
            var x = new global::NHibernate.Caches.SysCache.SysCache();
        }
    }
}
