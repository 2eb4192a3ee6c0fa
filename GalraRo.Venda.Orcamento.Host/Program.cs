using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using GalraRo.Spring;
using GalraRo.Venda.Orcamento.Host.Manager;

namespace GalraRo.Venda.Orcamento.Host
{
    /// <summary>
    /// The Orcamento host, the program's start: builds the container (ObjectFactory) and opens one
    /// ServiceHost per service object of it on net.tcp://localhost:{wcfPort}/{service}, with metadata on
    /// wcfMexPort, until it is stopped. HostManager starts it as "sessionId wcfPort wcfMexPort".
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new Manager.Host
            {
                Address = "net.tcp://localhost/",
                WcfPort = args.Length > 1 ? int.Parse(args[1]) : 8523,
                WcfMexPort = args.Length > 2 ? int.Parse(args[2]) : 8524
            }.ValidatePorts();

            var abertos = Abrir(host);
            Console.WriteLine($"{abertos.Count} servicos em {host.GetWcfFullAddress()}");
            Thread.Sleep(Timeout.Infinite);
        }

        public static List<ServiceHost> Abrir(Manager.Host host)
        {
            var abertos = new List<ServiceHost>();
            foreach (var id in ObjectFactory.GetObjectDefinitionNames())
            {
                var objeto = ObjectFactory.GetObject(id);
                var contrato = objeto?.GetType().GetInterfaces()
                    .FirstOrDefault(i => i.IsDefined(typeof(ServiceContractAttribute), false));
                if (contrato == null) continue;

                // The service is described by its own class; each call runs on the container's object
                // (with its transaction and context proxies), handed in by ObjetoDoContainer.
                var nome = contrato.Name.Substring(1);
                var servico = new ServiceHost(ObjectFactory.GetTarget(objeto).GetType());
                servico.Description.Behaviors.Add(new ObjetoDoContainer(id));
                servico.Description.Behaviors.Find<ServiceBehaviorAttribute>().IncludeExceptionDetailInFaults = true;
                servico.AddServiceEndpoint(contrato, HostManager.NetTcpBinding, host.GetWcfFullAddress() + nome);
                servico.Description.Behaviors.Add(new ServiceMetadataBehavior());
                servico.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexTcpBinding(), host.GetWcMexfFullAddress() + nome + "/mex");
                servico.Open();
                abertos.Add(servico);
            }
            return abertos;
        }

        private class ObjetoDoContainer : IServiceBehavior, IInstanceProvider
        {
            private readonly string _id;

            public ObjetoDoContainer(string id) => _id = id;

            public object GetInstance(InstanceContext instanceContext) => ObjectFactory.GetObject(_id);

            public object GetInstance(InstanceContext instanceContext, Message message) => GetInstance(instanceContext);

            public void ReleaseInstance(InstanceContext instanceContext, object instance) { }

            public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            {
                foreach (var endpoint in serviceHostBase.ChannelDispatchers.OfType<ChannelDispatcher>().SelectMany(c => c.Endpoints))
                    endpoint.DispatchRuntime.InstanceProvider = this;
            }

            public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters) { }

            public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }
        }
    }
}
