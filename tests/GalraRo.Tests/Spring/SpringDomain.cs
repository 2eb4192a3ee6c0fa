using System;
using System.IO;
using System.ServiceModel;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Services.Exceptions;

namespace GalraRo.Tests.Spring
{
    /// <summary>
    /// Runs calls in an AppDomain configured by spring-test.config (its spring section reads objects.xml), so that
    /// ObjectFactory's one context is built from this folder's objects, apart from the other tests' context.
    /// </summary>
    internal static class SpringDomain
    {
        private static readonly Lazy<AppDomain> Domain = new Lazy<AppDomain>(() => AppDomain.CreateDomain("spring-tests", null, new AppDomainSetup
        {
            ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
            ConfigurationFile = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../Spring/spring-test.config"))
        }));

        /// <summary>The call's result, or the name of the exception it threw.</summary>
        public static string Run(Func<string> call)
        {
            Domain.Value.SetData("call", call);
            Domain.Value.DoCallBack(Execute);
            return (string)Domain.Value.GetData("result");
        }

        private static void Execute()
        {
            string result;
            try { result = ((Func<string>)AppDomain.CurrentDomain.GetData("call"))(); }
            catch (Exception e) { result = e.GetType().Name; }
            AppDomain.CurrentDomain.SetData("result", result);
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
