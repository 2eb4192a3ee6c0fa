/*
 * Drives Fenix calls through a separate wrapper process keyed by a FenixWrapperId built from a
 * session number. Each test takes its own number and either starts the process or lets a context
 * start it. It then calls SistemaFenix and stops the process in finally. The third test routes the
 * call through a Spring AOP proxy carrying FenixContextAspect.
 */
using System;
using System.IO;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Security.Credentials;
using GalraRo.Integracao.Fenix;
using Spring.Aop.Framework;
using Xunit;

namespace GalraRo.Tests.Fenix
{
    /// <summary>
    /// The proxy built by ProxyFactory is reached through this interface, which the cast of the
    /// proxy needs.
    /// </summary>
    public interface IServicoComFenix
    {
        FenixContext ObterContexto();
    }

    public class ServicoComFenix : IServicoComFenix
    {
        public FenixContext ObterContexto() => FenixSession.GetCurrent();
    }

    /// <summary>Runs against the FenixWrapper stand-in (stubs/FenixWrapper), started as its own process under Mono.</summary>
    public class FenixWrapperTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the static wrapper settings are set again
        /// before every test.
        /// </summary>
        public FenixWrapperTests()
        {
            FenixConfig.UsarFenixWrapper = true;
            FenixConfig.FenixWrapperExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenixWrapper.exe");
        }

        [Fact]
        public void WrapperProcessOfASessionAnswersRequestsUntilStopped()
        {
            var id = new FenixWrapperId(9101);
            Assert.True(FenixWrapperManager.CreateFenixWrapperProcess(id));
            try
            {
                using (var contexto = new InvokeContext2(id.SessaoAplicativo))
                {
                    contexto.CreateStatefulInstance("SistemaFenix").Resultado();
                    // The instance must be created before its method is called; the wrapper's
                    // answer must equal the version of the fenix assembly the tests reference.
                    Assert.Equal(typeof(fenix.SistemaFenix).Assembly.GetName().Version.ToString(), contexto.CallInstanceMethod<string>("SistemaFenix", "ObterVersaoDLL").Resultado());
                }
            }
            finally
            {
                FenixWrapperManager.StopFenixWrapperProcess(id);
            }
            // Kill returns before the process has gone: a probe that reaches it then waits for an answer forever.
            System.Threading.Thread.Sleep(1000);
            Assert.False(FenixWrapperManager._NamedPipeIsAlive(id, 500));
        }

        // A context made with its session id alone (no wrapper id) sets up the Fenix objects in the wrapper of that session.
        [Fact]
        public void ContextWithOnlyItsSessionIdSetsUpTheWrapperOfTheSession()
        {
            var id = new FenixWrapperId(9103);
            try
            {
                // Only the side effect is wanted: the context object is dropped, and SistemaFenix
                // needs no explicit creation before the call below.
                new FenixContext(id.SessaoAplicativo);
                using (var contexto = new InvokeContext2(id.SessaoAplicativo))
                    Assert.Equal(typeof(fenix.SistemaFenix).Assembly.GetName().Version.ToString(), contexto.CallInstanceMethod<string>("SistemaFenix", "ObterVersaoDLL").Resultado());
            }
            finally
            {
                FenixWrapperManager.StopFenixWrapperProcess(id);
            }
        }

        [Fact]
        public void CallThroughFenixContextAspectGetsItsSessionContextClearedAfterwards()
        {
            var id = new FenixWrapperId(9102);
            ThreadContext.AddUserCredential(new UserCredential { SessionId = id.SessaoAplicativo });
            try
            {
                var factory = new ProxyFactory(new ServicoComFenix());
                factory.AddAdvice(new FenixContextAspect());

                var contexto = ((IServicoComFenix)factory.GetProxy()).ObterContexto();

                Assert.Equal(id, contexto.FenixWrapperId);
                // Equal wrapper ids show the aspect took the session from the thread's credential.
                // The null lookup shows it cleared that session's context once the call returned.
                Assert.Null(FenixSession.Get2(id));
            }
            finally
            {
                FenixWrapperManager.StopFenixWrapperProcess(id);
                // Removes the credential from the thread so later tests on it do not inherit the
                // session.
                ThreadContext.RemoveCurrent();
            }
        }
    }
}
