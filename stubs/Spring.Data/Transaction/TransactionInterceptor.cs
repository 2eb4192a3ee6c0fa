// Stand-in for Spring.NET's Spring.Transaction.Interceptor.TransactionInterceptor and its auto-proxying:
// a Castle DynamicProxy interceptor that runs each [Transaction] method in a transaction of the
// TransactionManager (commit on return, rollback on any exception or when the method marked its
// CurrentTransactionStatus rollback-only), and an object post-processor
// (registered in the objects XML) that wraps every container object having such methods in that proxy.
using System;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Spring.Aop;
using Spring.Aop.Framework.DynamicProxy;
using Spring.Objects.Factory.Config;

namespace Spring.Transaction.Interceptor
{
    public class TransactionInterceptor : IInterceptor
    {
        public IPlatformTransactionManager TransactionManager { get; set; }

        [ThreadStatic] private static ITransactionStatus current;

        /// <summary>The status of the [Transaction] method running on this thread.</summary>
        public static ITransactionStatus CurrentTransactionStatus =>
            current ?? throw new TransactionException("No transaction aspect-managed TransactionStatus in scope");

        public void Intercept(IInvocation invocation)
        {
            var attribute = Find(invocation.MethodInvocationTarget) ?? Find(invocation.Method);
            if (attribute == null)
            {
                invocation.Proceed();
                return;
            }

            var status = TransactionManager.GetTransaction(attribute);
            var outer = current;
            current = status;
            try
            {
                invocation.Proceed();
            }
            catch
            {
                TransactionManager.Rollback(status);
                throw;
            }
            finally
            {
                current = outer;
            }
            TransactionManager.Commit(status);
        }

        internal static TransactionAttribute Find(MethodInfo method) =>
            method == null ? null
                : (TransactionAttribute)method.GetCustomAttribute(typeof(TransactionAttribute), true)
                  ?? (TransactionAttribute)method.DeclaringType.GetCustomAttribute(typeof(TransactionAttribute), true);
    }

    /// <summary>
    /// Put in the objects XML with its TransactionManager; wraps objects with [Transaction] methods
    /// in an interface proxy over all their interfaces (a class proxy when they have none).
    /// </summary>
    public class TransactionProxyCreator : IObjectPostProcessor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        public IPlatformTransactionManager TransactionManager { get; set; }

        public object PostProcessBeforeInitialization(object instance, string name) => instance;

        public object PostProcessAfterInitialization(object instance, string objectName)
        {
            var type = instance?.GetType();
            if (type == null || ProxyUtil.IsProxy(instance) || !type.GetInterfaces().Concat(new[] { type })
                    .SelectMany(t => t.GetMethods()).Any(m => TransactionInterceptor.Find(m) != null))
                return instance;

            var interceptor = new TransactionInterceptor { TransactionManager = TransactionManager };
            var interfaces = type.GetInterfaces().Where(i => i.IsPublic || i.IsNestedPublic).ToArray();
            if (interfaces.Length == 0) return Generator.CreateClassProxyWithTarget(type, instance, interceptor);
            // An AdvisedProxy, as the other proxies, so that ObjectFactory.GetTarget finds the object inside.
            var options = new ProxyGenerationOptions { BaseTypeForInterfaceProxy = typeof(AdvisedProxy) };
            var proxy = (AdvisedProxy)Generator.CreateInterfaceProxyWithTarget(interfaces[0], interfaces.Skip(1).ToArray(), instance, options, interceptor);
            proxy.TargetSource = new SingletonTargetSource(instance);
            return proxy;
        }
    }
}
