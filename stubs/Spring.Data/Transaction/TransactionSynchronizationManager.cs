// Stand-in for Spring.NET's Spring.Transaction.Support.TransactionSynchronizationManager: resources
// (such as the NHibernate session of a transaction) bound to the current thread.
using System.Collections.Generic;

namespace Spring.Transaction.Support
{
    public static class TransactionSynchronizationManager
    {
        [System.ThreadStatic] private static Dictionary<object, object> _resources;

        private static Dictionary<object, object> Resources => _resources ?? (_resources = new Dictionary<object, object>());

        public static object GetResource(object key) => Resources.TryGetValue(key, out var value) ? value : null;

        public static void BindResource(object key, object value) => Resources[key] = value;

        public static object UnbindResource(object key)
        {
            var value = GetResource(key);
            Resources.Remove(key);
            return value;
        }
    }
}
