/*
 * Castle DynamicProxy interceptor that ServiceContext places around every service call. Unless the
 * wrapper mode is on, it first puts the credential into ThreadContext, then proceeds. A WCF fault
 * carrying GenericFaultException is turned back into a local exception by finding a type whose
 * full name contains the fault's type name, among types from assemblies whose name contains
 * "GalraRo". Domain data arrives as JSON and is deserialized into a matched type as well. Other
 * exceptions pass through unchanged if they are domain or session-expired exceptions, and are
 * otherwise wrapped in GenericException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using Newtonsoft.Json;
using GalraRo.Core;
using GalraRo.Core.Logging;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Exceptions.CustomExceptions;
using GalraRo.Core.Security.Credentials;
using System.ServiceModel;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Infrastructure.CC.Core;

namespace GalraRo.Spring.Services
{
    using GalraRo.Core.Contexts;
    using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
    using GalraRo.Spring;

    public class ServiceInterceptor : IInterceptor
    {
        #region Campos e Construtores

        /// <summary>
        /// GetAssemblies runs once, when the type is initialized, so assemblies loaded later are
        /// never searched. The Where and SelectMany steps are deferred, so GetTypes runs again on
        /// every lookup that enumerates this sequence.
        /// </summary>
        private static IEnumerable<Type> _listaTiposAssembliesGalraRo =
            AppDomain.CurrentDomain.GetAssemblies()
                     .Where(a => a.FullName.Contains("GalraRo"))
                     .SelectMany(a => a.GetTypes());

        public UserCredential UserCredential { get; set; }

        public ServiceInterceptor(UserCredential userCredential) => UserCredential = userCredential;

        public ServiceInterceptor()
        {
        }

        #endregion

        #region Métodos

        #region IInterceptor Members

        public void Intercept(IInvocation invocation)
        {
            var log = new LogMU("ServiceInterceptor", new[] { invocation.Method.Name });

            try
            {
                // Skipped in wrapper mode, and also skipped when there is no credential.
                if (!FenixConfig.UsarFenixWrapper)
                    UserCredential?
                        .Pipe(ThreadContext.AddUserCredential);

                invocation.Proceed();
            }
            catch (FaultException<GenericFaultException> exception)
            {
                // Tagged with "SA_" plus the session ID when a credential has one, and with an
                // empty tag otherwise.
                new LogMU("ServiceInterceptor", new [] {"Intercept", "FaultException", UserCredential?.SessionId != null ? $"SA_{UserCredential.SessionId}" : ""}).Error(ObterStackTraceCompleta.Obter(exception));
                // Every path in ThrowException throws, so this catch always ends in one of the
                // mapped exceptions.
                ThrowException(exception);
            }
            catch (Exception e)
            {
                new LogMU("ServiceInterceptor", new [] {"Intercept", "Exception", UserCredential?.SessionId != null ? $"SA_{UserCredential.SessionId}" : ""}).Error(ObterStackTraceCompleta.Obter(e));

                // Domain and session-expired exceptions are rethrown with their original type and
                // stack, so callers can catch them directly.
                if (e is DomainLayerException || e is SessionExpiredException)
                {
                    throw;
                }

                log.Error(ObterStackTraceCompleta.Obter(e));
                // Every other exception becomes a GenericException that keeps the original message
                // and carries the original as its inner exception.
                throw new GenericException(e.Message, e);
            }
        }

        #endregion

        #region Métodos

        private void ThrowException(FaultException<GenericFaultException> exception)
        {
            // This fault type name is mapped directly to SessionExpiredException, before any type
            // search.
            if (exception.Detail.Type == "NullFenixContextException") throw new SessionExpiredException();

            // Matching uses Contains, so a detail type "FooException" also matches a longer name
            // such as "X.BarFooException". The first match in enumeration order wins. No match
            // gives a ServiceLayerException with the fault's message.
            var exceptionType = _listaTiposAssembliesGalraRo.Where(t => t.FullName.Contains(exception.Detail.Type)).FirstOrDefault();
            if (exceptionType == null) throw new ServiceLayerException(exception.Detail.Message);

            // Only domain exception types are rebuilt. A matched type that is not a domain
            // exception falls through to the ServiceLayerException at the end.
            if (typeof(DomainLayerException).IsAssignableFrom(exceptionType))
            {
                DomainLayerException ex;
                // Chooses the case by the simple name of the matched type, not by the detail
                // string itself.
                switch (exceptionType.Name)
                {
                    case "RegisterNotFoundException":

                        ex = new RegisterNotFoundException(exception.Detail.Message)
                        {
                            Level = exception.Detail.Level,
                            DomainData = GetDomainData(exception.Detail),
                            WarnMessage = exception.Detail.WarnMessage,
                            ErrorMessage = exception.Detail.ErrorMessage
                        };
                        throw ex;

                    case "ValidacaoClienteOrcamentoException":
                        // Unlike the other cases, this one is built without the fault message, and
                        // its DomainData is deserialized as plain object. That yields Json.NET's
                        // generic JSON values rather than a typed instance.
                        ex = new ValidacaoClienteOrcamentoException
                        {
                            Level = exception.Detail.Level,
                            DomainData = JsonConvert.DeserializeObject(exception.Detail.DomainData, typeof(object)),
                            WarnMessage = exception.Detail.WarnMessage,
                            ErrorMessage = exception.Detail.ErrorMessage
                        };
                        throw ex;

                    // Any other domain exception type is rebuilt as the base DomainLayerException,
                    // so the specific type is lost, and the fault is logged first.
                    default:
                        new LogMU("ServiceInterceptor.ThrowException").Error(ObterStackTraceCompleta.Obter(exception));
                        ex = new DomainLayerException(exception.Detail.Message)
                        {
                            Level = exception.Detail.Level,
                            DomainData = GetDomainData(exception.Detail),
                            WarnMessage = exception.Detail.WarnMessage,
                            ErrorMessage = exception.Detail.ErrorMessage
                        };
                        throw ex;
                }
            }

            throw new ServiceLayerException(exception.Detail.Message);
        }

        private object GetDomainData(GenericFaultException detail)
        {
            // Empty or missing domain data gives null without a type lookup.
            if (string.IsNullOrEmpty(detail.DomainData)) return null;
            // The data type is found with the same Contains match. An unmatched type name gives
            // null rather than an error.
            var type = _listaTiposAssembliesGalraRo.Where(t => t.FullName.Contains(detail.DomainDataType)).FirstOrDefault();
            return type != null ? JsonConvert.DeserializeObject(detail.DomainData, type) : null;
        }

        #endregion

        #endregion
    }
}
