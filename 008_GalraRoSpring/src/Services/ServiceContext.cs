/*
 * Creates a service of interface T for one unit of work, in either of two ways. When WCF is
 * forced, or is enabled and the credential carries a session ID, it opens a net.tcp channel to a
 * host that HostManager provides for that session. Otherwise it gets a local instance from
 * ObjectFactory. In both cases Service is a Castle DynamicProxy that routes each call through a
 * ServiceInterceptor holding the credential. On the WCF path, an OperationContextScope is opened
 * on the channel so the credential can travel as an outgoing header. Dispose closes the scope,
 * then the channel, then aborts the channel factory, so instances are meant to be disposed.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Web;
using GalraRo.Infrastructure.CC.Core;
using GalraRo.Core.Exceptions;
using GalraRo.Core.Logging;
using GalraRo.Venda.Orcamento.Host.Manager;
using GalraRo.Infrastructure.CC.Core.Exceptions;
using GalraRo.Core.Security.Credentials;
using Castle.DynamicProxy;

namespace GalraRo.Spring.Services
{
    using GalraRo.Infrastructure.CC.Core.FunctionalUtils;
    using GalraRo.Spring;

    public class ServiceContext<T> : IDisposable
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so this lock and the proxy
        /// generator are shared by all contexts of the same T, not across different T.
        /// </summary>
        private static object _lock = new object();
        private static string _timeOutMessage = "Timeout acessing proxy generator!";
        /// <summary>
        /// Maximum wait for the proxy lock, in milliseconds: 15000 ms, or 15 seconds.
        /// </summary>
        private static int _timeOutInterval = 15000;
        private static ProxyGenerator _proxyGenerator = new ProxyGenerator();

        private ICommunicationObject ReferenciaServicoNoWcf { get; set; }

        private ICommunicationObject FabricaCanal { get; set; }

        private OperationContextScope Scope { get; set; }

        public T Service { get; set; }

        private UserCredential UserCredential { get; set; }

        private bool KeepThreadContext { get; set; }

        public ServiceContext(UserCredential credential = null, bool forceUseWcf = false, bool keepThreadContext = false)
        {
            UserCredential = credential;
            KeepThreadContext = keepThreadContext;
            // The channel or local object is created in the constructor, so any lookup, connection
            // or proxy failure is thrown from `new`.
            CreateChannel(forceUseWcf);
        }

        public void Dispose()
        {
            CloseChannel();
            // The factory is released once its channel has been closed or aborted.
            FabricaCanal?.Abort();
        }

        private void CloseChannel()
        {
            // The scope is disposed first, which restores the thread's previous OperationContext
            // before the channel it points to is closed.
            Scope?.Dispose();

            if (ReferenciaServicoNoWcf == null) return;
            switch (ReferenciaServicoNoWcf.State)
            {
                // A channel that was never opened or has faulted cannot close gracefully, so it is
                // aborted. Closing and Closed states fall through the switch untouched.
                case CommunicationState.Created:
                case CommunicationState.Faulted:
                    ReferenciaServicoNoWcf.Abort();
                    break;
                case CommunicationState.Opening:
                case CommunicationState.Opened:
                    // A graceful Close can throw on timeout or a communication error. Aborting in
                    // that case still releases the channel.
                    try
                    {
                        ReferenciaServicoNoWcf.Close();
                    }
                    catch
                    {
                        ReferenciaServicoNoWcf.Abort();
                    }
                    break;
            }
        }

        private void CreateChannel(bool forceUseWcf = false)
        {
            // Kept as a function and evaluated twice, once to choose how the service is built and
            // once to decide whether to keep the channel.
            var usarWcf = new Func<bool>(() => forceUseWcf || (HostManager.Wcf && UserCredential?.SessionId != null));

            var log = new LogMU("ServiceContext.CreateChannel");

            var service = new Func<object>(() =>
            {
                try
                {
                    if (usarWcf())
                    {
                        // A session ID of -1 is used when there is no credential, which can only
                        // happen here when forceUseWcf is set. The service name comes from this
                        // context's own runtime type name, which includes T.
                        var serviceAddress = HostManager.GetOrCreateHostForMultipleClients(UserCredential?.SessionId ?? -1, HostManager.GetServiceNameFromFullNameRuntimeType(GetType().FullName));
                        var channel = new ChannelFactory<T>(HostManager.NetTcpBinding, new EndpointAddress(serviceAddress));
                        // The factory is kept so that Dispose can release it after the channel.
                        FabricaCanal = channel;
                        channel.Endpoint.EndpointBehaviors.Add(new MaxFaultSizeBehavior(1024000));
                        return channel.CreateChannel();
                    }

                    // Throws ObjectNotFoundException when the container has nothing registered for
                    // T.
                    return ObjectFactory.GetObject<T>();
                }
                catch (Exception ex)
                {
                    // The full stack trace is logged, and the same exception is rethrown
                    // unchanged.
                    log.Error(ObterStackTraceCompleta.Obter(ex));
                    throw;
                }
            });

            var serviceCreated = service();

            // CreateDynamicProxy returns null only when it is handed a null service.
            Service = (T)CreateDynamicProxy(serviceCreated, UserCredential);

            if (Service == null)
            {
                throw new ServiceNotCreatedException($"Servico do tipo {typeof(T)} nao pode ser criado. " +
                                                 $"Verifique se as dependencias do spring foram configuradas para o servico", (Exception)null)
                                                 .Pipe(ex =>
                                                 {
                                                     log.Error(ObterStackTraceCompleta.Obter(ex));
                                                     return ex;
                                                 });
            }

            ReferenciaServicoNoWcf = usarWcf() && serviceCreated is ICommunicationObject
                ? serviceCreated as ICommunicationObject
                : null;

            // OperationContextScope makes the channel's context the current OperationContext on
            // this thread. The header code below depends on this, so the scope must also be
            // disposed on this thread.
            Scope = ReferenciaServicoNoWcf != null && serviceCreated is IContextChannel
                ? new OperationContextScope(serviceCreated as IContextChannel)
                : null;

            if (HttpContext.Current != null && UserCredential != null)
            {
                // During an ASP.NET request, the credential is also placed in the request's items
                // under "User".
                HttpContext.Current.Items["User"] = UserCredential;
            }

            // Adds a header named "UserCredential" in namespace "ns", carrying the serialized
            // credential, to the scope's outgoing headers. Calls made through this scope on this
            // thread then send it.
            if (ReferenciaServicoNoWcf != null && UserCredential != null)
                MessageHeader.CreateHeader("UserCredential", "ns", UserCredential)
                    .Pipe(OperationContext.Current.OutgoingMessageHeaders.Add);
        }

        private static object CreateDynamicProxy(object service, UserCredential userCredential)
        {
            if (service == null)
                return null;

            // Waits up to 15 seconds. On timeout the lock was never entered, so the finally block
            // below is not reached.
            if (!Monitor.TryEnter(_lock, _timeOutInterval))
            {
                throw new ApplicationException(_timeOutMessage);
            }
            try
            {
                // The proxy implements T and forwards each call to the service, running the
                // interceptor around it.
                return _proxyGenerator.CreateInterfaceProxyWithTargetInterface(typeof(T),
                    service, new ServiceInterceptor(userCredential));
            }
            catch (Exception e)
            {
                // Wraps the failure with the service's type name and its ToString text, keeping
                // the original exception as the inner exception.
                throw new InvalidOperationException(string.Format("Error creating proxy of [{0}/{1}]: {2}",
                    service.GetType().FullName, service, e.Message), e);
            }
            finally
            {
                // Reached only after TryEnter succeeded, so the lock being released is always
                // held.
                Monitor.Exit(_lock);
            }
        }
    }
}
