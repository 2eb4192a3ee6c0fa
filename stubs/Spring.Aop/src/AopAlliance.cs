// Stands in for the AopAlliance.Intercept types shipped in Spring.NET's Spring.Aop: a method interceptor
// and the invocation it proceeds.
using System.Reflection;

namespace AopAlliance.Intercept
{
    public interface IMethodInvocation
    {
        /// <summary>Calls the next interceptor or the target; gives its return value.</summary>
        object Proceed();
        MethodInfo Method { get; }
        object[] Arguments { get; }
        object Proxy { get; }
        object Target { get; }
    }

    public interface IMethodInterceptor
    {
        object Invoke(IMethodInvocation invocation);
    }
}
