/*
 * Wraps each intercepted service call. It first finds the caller's UserCredential in a WCF message
 * header, or else in the ASP.NET session or request items, and puts it into the thread context. It
 * then times the call and passes the result to the thread context's domain-exception check.
 * Failures are logged; when a WCF operation context exists they become
 * FaultException<GenericFaultException>, and otherwise non-domain errors are wrapped in
 * ServiceLayerException. The finally block logs timings, clears per-call timers and removes the
 * thread context, so the next call on the thread starts with fresh state.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using AopAlliance.Intercept;
using GalraRo.Core;
using GalraRo.Core.Contexts;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Core.Security.Credentials;
using GalraRo.Core.Services.Exceptions;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
using GalraRo.Infrastructure.CC.Core.LocalizacaoEmChamada;

namespace GalraRo.Spring.Aop.Contexts
{
    public class ContextAspect : ObjectBase, IMethodInterceptor
    {
        public object Invoke(IMethodInvocation invocation)
        {
            // Captured before the call and used by the catch blocks to decide whether to throw WCF
            // faults. It is true whenever an operation context exists, even if no credential
            // header was sent.
            bool temHeaders = OperationContext.Current != null;

            long contadorTempoServicos = 0;

            // The header is found by name first because MessageHeaders.GetHeader throws when the
            // header is absent. The namespace "ns" must match the one the client writes.
            Func<UserCredential> retornaUserCredentialHeaders = () => OperationContext.Current?.IncomingMessageHeaders?.Count > 0 && OperationContext.Current.IncomingMessageHeaders.Any(h => h.Name == "UserCredential")
                ? OperationContext.Current.IncomingMessageHeaders.GetHeader<UserCredential>("UserCredential", "ns")
                : null;

            // The session value wins over request items. The "as" cast gives null for anything
            // that is not a UserCredential.
            Func<UserCredential> retornaUserCredentialAspNet = () => (HttpContext.Current?.Session?["User"] ?? HttpContext.Current?.Items?["User"])
                as UserCredential;

            try
            {
                var u = retornaUserCredentialHeaders() ?? retornaUserCredentialAspNet();

                // The credential is added here only when the wrapper mode is off.
                if (!FenixConfig.UsarFenixWrapper && u != null)
                    u
                        .Pipe(ThreadContext.AddUserCredential);

                var sw = new Stopwatch();
                sw.Start();
                var ret = invocation.Proceed();
                sw.Stop();
                // Stays 0 when Proceed throws, because this line is never reached. The performance
                // log in finally is therefore skipped for failed calls.
                contadorTempoServicos += sw.ElapsedMilliseconds;

                ThreadContext.Current?.ThrowDomainExceptionsIfExists(ret);

                return ret;
            }
            catch (FaultException exceptionFault)
            {
                // The exception is already a fault, so it is logged and rethrown as is rather than
                // converted again.
                var logMethodService = new LogMU("ContextAspect", new[] { "Invoke_FaultException" }, false, true, null);
                logMethodService.Error(exceptionFault.ObterStackTraceCompleta());
                throw exceptionFault;
            }
            catch (Core.Exceptions.DomainLayerException exceptionDomain)
            {
                var logMethodService = new LogMU("ContextAspect", new[] { "Invoke_DomainLayerException" }, false, true, null);

                if (temHeaders)
                {
                    // DomainData is sent as JSON together with its full type name, so the receiver
                    // has what it needs to rebuild it. Type uses FullName here, unlike the generic
                    // catch below.
                    throw new FaultException<GenericFaultException>(new GenericFaultException
                    {
                        DomainData = exceptionDomain.DomainData != null ? Newtonsoft.Json.JsonConvert.SerializeObject(exceptionDomain.DomainData) : null,
                        DomainDataType = exceptionDomain.DomainData != null ? exceptionDomain.DomainData.GetType().FullName : null,
                        Message = exceptionDomain.Message,
                        Type = exceptionDomain.GetType().FullName,
                        Level = exceptionDomain.Level,
                        WarnMessage = exceptionDomain.WarnMessage,
                        ErrorMessage = exceptionDomain.ErrorMessage
                    });
                }
                // Without an operation context, the original domain exception propagates
                // unchanged.
                throw;
            }
            catch (SessionExpiredException exceptionServiceLayer)
            {
                var logMethodService = new LogMU("ContextAspect", new[] { "Invoke_SessionExpiredException" }, false, true, null);
                throw exceptionServiceLayer;
            }
            catch (Exception exceptionEmbedded)
            {
                var logMethodService = new LogMU("ContextAspect", new[] { "Invoke_Exception" }, false, true, null);
                logMethodService.Error(exceptionEmbedded.ObterStackTraceCompleta());
                if (temHeaders)
                    throw new FaultException<GenericFaultException>(new GenericFaultException
                    {
                        Message = exceptionEmbedded.Message,
                        Type = exceptionEmbedded.GetType().Name,
                    });
                // Outside WCF, every other exception reaches callers as ServiceLayerException,
                // with the original kept as the inner exception.
                throw new ServiceLayerException(exceptionEmbedded.Message, exceptionEmbedded);
            }
            finally
            {
                string localizacaoEmChamada = invocation.Proxy.ToString().ObterLocalizacaoEmChamada(invocation.Method.Name);
                var logMethodService = new LogMU(localizacaoEmChamada);
                // With the wrapper, the times come from per-location slots "A" and "B". Otherwise
                // both totals read the same GetInvokeContextTime value. With no thread context,
                // both are 0.
                long regressionTimeTotal = (FenixConfig.UsarFenixWrapper ? ThreadContext.Current?.GetInvokeContext2Time("A", localizacaoEmChamada) : ThreadContext.Current?.GetInvokeContextTime()) ?? 0;
                long nativeTimeToTal = (FenixConfig.UsarFenixWrapper ? ThreadContext.Current?.GetInvokeContext2Time("B", localizacaoEmChamada) : ThreadContext.Current?.GetInvokeContextTime()) ?? 0;
                // The credential is looked up again because u is scoped to the try block.
                int? idUsuario = (retornaUserCredentialHeaders() ?? retornaUserCredentialAspNet())?.OidUsuario;

                // A call under 1 ms has ElapsedMilliseconds 0, so it is never logged.
                if ((PerformanceConfig.LogarTemposChamadasServicos) && (contadorTempoServicos > 0 && !string.IsNullOrEmpty(localizacaoEmChamada)))
                {
                    // Logged as "(regression / native) / measured call time".
                    logMethodService.Performance("("+regressionTimeTotal.GetHumanReadableTime()+" / " +nativeTimeToTal.GetHumanReadableTime()+") / "+contadorTempoServicos.GetHumanReadableTime());
                }

                if (FenixConfig.UsarFenixWrapper)
                {
                    ThreadContext.Current.ClearInvokeContext2Time("A", localizacaoEmChamada);
                    ThreadContext.Current.ClearInvokeContext2Time("B", localizacaoEmChamada);
                }

                // Runs after every call, whether it succeeded or failed, so thread context never
                // leaks to the next call on the same thread.
                ThreadContext.RemoveCurrent();
            }
        }
    }

    /// <summary>
    /// SessionControlVerification defaults to true unless it is set to false where the attribute is
    /// applied.
    /// </summary>
    public sealed class ContextAttribute : Attribute
    {
        public ContextAttribute()
        {
            this.SessionControlVerification = true;
        }

        public Boolean SessionControlVerification { get; set; }
    }
}
