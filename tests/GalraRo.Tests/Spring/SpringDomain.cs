using System;
using System.Collections.Concurrent;
using System.IO;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Services.Exceptions;

namespace GalraRo.Tests.Spring
{
    /// <summary>
    /// Runs calls in an AppDomain configured by a test config file (spring-test.config: its spring section reads
    /// objects.xml), one domain per config, so that ObjectFactory's one context is built from that folder's objects,
    /// apart from the other tests' contexts.
    /// </summary>
    internal static class SpringDomain
    {
        private static readonly ConcurrentDictionary<string, Lazy<AppDomain>> Domains = new ConcurrentDictionary<string, Lazy<AppDomain>>();

        /// <summary>The call's result, or the name of the exception it threw; config is relative to the test project folder.</summary>
        public static string Run(Func<string> call, string config = "Spring/spring-test.config")
        {
            AppDomain domain;
            lock (Domains) // one domain made at a time: suspected in a stall seen under Mono with parallel collections
                domain = Domains.GetOrAdd(config, c => new Lazy<AppDomain>(() => AppDomain.CreateDomain(c, null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../..", c))
            }))).Value;
            var run = new Call { Function = call };
            domain.DoCallBack(run.Execute);
            return (string)domain.GetData(run.Key);
        }

        [Serializable]
        private class Call
        {
            public Func<string> Function;
            public readonly string Key = Guid.NewGuid().ToString();

            public void Execute()
            {
                string result;
                try { result = Function(); }
                catch (Exception e) { result = e.GetType().Name; }
                AppDomain.CurrentDomain.SetData(Key, result);
            }
        }
    }

    [ObjectMap("SpringTesteServico")]
    public interface ISpringTesteServico
    {
        string Descrever();
        string SessaoNaThread();
        void FalharNoDominio();
        void FalharSemTratamento();
    }

    public class SpringTesteDependencia { }

    public class SpringTesteServico : ISpringTesteServico
    {
        public string Nome { get; set; }
        public SpringTesteDependencia Dependencia { get; set; }

        public string Descrever() => $"{Nome}|{Dependencia?.GetType().Name}";

        public string SessaoNaThread() => ThreadContext.Current.UserCredential?.SessionId.ToString();

        public void FalharNoDominio() =>
            throw new FaultException<GenericFaultException>(new GenericFaultException { Type = "RegisterNotFoundException", Message = "nao achou" });

        public void FalharSemTratamento() => throw new InvalidOperationException("falhou");
    }
}
