using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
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

                var nome = contrato.Name.Substring(1);
                var servico = new ServiceHost(objeto);
                servico.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
                servico.Description.Behaviors.Find<ServiceBehaviorAttribute>().IncludeExceptionDetailInFaults = true;
                servico.AddServiceEndpoint(contrato, HostManager.NetTcpBinding, host.GetWcfFullAddress() + nome);
                servico.Description.Behaviors.Add(new ServiceMetadataBehavior());
                servico.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexTcpBinding(), host.GetWcMexfFullAddress() + nome + "/mex");
                servico.Open();
                abertos.Add(servico);
            }
            return abertos;
        }
    }
}
