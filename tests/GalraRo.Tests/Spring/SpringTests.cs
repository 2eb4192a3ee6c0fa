/*
 * Exercises the Spring setup through SpringDomain.Run, each check returning one string to compare.
 * Tests cover resolving a configured service with its dependency and the aspect around proxied
 * calls. There an unhandled failure surfaces as ServiceLayerException while GetTarget shows the
 * concrete SpringTesteServico. They also cover calls through ServiceContext, whose credential's
 * session id 7 is seen on the thread, and ExpirationCache expiry.
 */
using System;
using System.Threading;
using GalraRo.Core.Security.Credentials;
using GalraRo.Spring;
using GalraRo.Spring.Caching;
using GalraRo.Spring.Services;
using Xunit;

namespace GalraRo.Tests.Spring
{
    public class SpringTests
    {
        [Fact]
        public void ObjectFactoryGivesTheObjectConfiguredInTheObjectsXml() =>
            Assert.Equal("servico de teste|SpringTesteDependencia",
                SpringDomain.Run(() => ObjectFactory.GetObject<ISpringTesteServico>().Descrever()));

        [Fact]
        public void ContextAspectRunsAroundTheProxiedCall() =>
            Assert.Equal("ServiceLayerException SpringTesteServico",
                SpringDomain.Run(() =>
                {
                    var target = ObjectFactory.GetTarget<ISpringTesteServico>().GetType().Name;
                    try { ObjectFactory.GetObject<ISpringTesteServico>().FalharSemTratamento(); }
                    catch (Exception e) { return e.GetType().Name + " " + target; }
                    return "no exception";
                }));

        [Fact]
        public void ServiceContextCallsTheInProcessServiceThroughServiceInterceptor() =>
            Assert.Equal("7 RegisterNotFoundException",
                SpringDomain.Run(() =>
                {
                    using (var context = new ServiceContext<ISpringTesteServico>(new UserCredential { SessionId = 7 }))
                    {
                        var sessao = context.Service.SessaoNaThread();
                        try { context.Service.FalharNoDominio(); }
                        catch (Exception e) { return sessao + " " + e.GetType().Name; }
                        return "no exception";
                    }
                }));

        [Fact]
        public void ExpirationCacheForgetsAValueAfterItsTimeToLive()
        {
            var cache = new ExpirationCache();
            // The value lives 300 ms; sleeping 400 ms passes that time, so Get then returns null.
            cache.Insert("chave", "valor", TimeSpan.FromMilliseconds(300));
            Assert.Equal("valor", cache.Get("chave"));
            Thread.Sleep(400);
            Assert.Null(cache.Get("chave"));
        }
    }
}
