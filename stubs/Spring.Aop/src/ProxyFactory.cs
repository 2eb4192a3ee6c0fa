// Stands in for Spring.NET's proxy types (Spring.Aop ITargetSource, Spring.Aop.Framework IAdvised and ProxyFactory,
// Spring.Aop.Framework.DynamicProxy AdvisedProxy): interface proxies made by Castle DynamicProxy, running
// AopAlliance interceptors around every call of the target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AopAlliance.Intercept;
using Castle.DynamicProxy;
using Spring.Aop.Framework.DynamicProxy;
using Spring.Objects;

namespace Spring.Aop
{
    public interface ITargetSource
    {
        object GetTarget();
    }

    public class SingletonTargetSource : ITargetSource
    {
        private readonly object _target;
        public SingletonTargetSource(object target) => _target = target;
        public object GetTarget() => _target;
    }
}

namespace Spring.Aop.Framework
{
    public interface IAdvised
    {
        ITargetSource TargetSource { get; }
    }

    public class ProxyFactory
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly object _target;
        private readonly List<IInterceptor> _interceptors = new List<IInterceptor>();

        public ProxyFactory(object target) => _target = target;

        public void AddAdvice(IMethodInterceptor advice) => _interceptors.Add(new Interceptor(advice));

        /// <summary>A proxy implementing the public interfaces of the target, derived from AdvisedProxy.</summary>
        public object GetProxy()
        {
            // The target may be a proxy itself: its IAdvised and Castle's own interfaces are not proxied again.
            var interfaces = _target.GetType().GetInterfaces().Where(i => i.IsVisible && i != typeof(IAdvised) && i.Assembly != typeof(IInterceptor).Assembly).ToArray();
            if (interfaces.Length == 0) throw new ObjectsException($"{_target.GetType()} has no public interface to proxy");
            var options = new ProxyGenerationOptions { BaseTypeForInterfaceProxy = typeof(AdvisedProxy) };
            var proxy = (AdvisedProxy)Generator.CreateInterfaceProxyWithTarget(interfaces[0], interfaces.Skip(1).ToArray(), _target, options, _interceptors.ToArray());
            proxy.TargetSource = new SingletonTargetSource(_target);
            return proxy;
        }

        private class Interceptor : IInterceptor
        {
            private readonly IMethodInterceptor _advice;
            public Interceptor(IMethodInterceptor advice) => _advice = advice;
            public void Intercept(IInvocation invocation) => invocation.ReturnValue = _advice.Invoke(new Invocation(invocation));
        }

        private class Invocation : IMethodInvocation
        {
            private readonly IInvocation _invocation;
            public Invocation(IInvocation invocation) => _invocation = invocation;

            public object Proceed()
            {
                _invocation.Proceed();
                return _invocation.ReturnValue;
            }

            public MethodInfo Method => _invocation.Method;
            public object[] Arguments => _invocation.Arguments;
            public object Proxy => _invocation.Proxy;
            public object Target => _invocation.InvocationTarget;
        }
    }
}

namespace Spring.Aop.Framework.DynamicProxy
{
    /// <summary>Base class of the generated proxies; ToString tells the target's.</summary>
    public class AdvisedProxy : IAdvised
    {
        public ITargetSource TargetSource { get; set; }
        public override string ToString() => TargetSource?.GetTarget()?.ToString() ?? base.ToString();
    }
}
