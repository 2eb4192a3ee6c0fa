// Stands in for Spring.NET's ObjectNameAutoProxyCreator (Spring.Aop.Framework.AutoProxy): an object post-processor
// that wraps the objects whose ids match ObjectNames ("*" wildcards) in a proxy running the InterceptorNames objects.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AopAlliance.Intercept;
using Spring.Objects.Factory;
using Spring.Objects.Factory.Config;

namespace Spring.Aop.Framework.AutoProxy
{
    public class ObjectNameAutoProxyCreator : IObjectPostProcessor, IObjectFactoryAware
    {
        public IList<string> ObjectNames { get; set; }
        public string[] InterceptorNames { get; set; }
        public IObjectFactory ObjectFactory { private get; set; }

        public object PostProcessBeforeInitialization(object instance, string name) => instance;

        public object PostProcessAfterInitialization(object instance, string objectName)
        {
            if (instance is IMethodInterceptor || !ObjectNames.Any(p => Regex.IsMatch(objectName, "^" + Regex.Escape(p).Replace(@"\*", ".*") + "$")))
                return instance;
            var factory = new ProxyFactory(instance);
            foreach (var name in InterceptorNames)
                factory.AddAdvice((IMethodInterceptor)ObjectFactory.GetObject(name));
            return factory.GetProxy();
        }
    }
}
