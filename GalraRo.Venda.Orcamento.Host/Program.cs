using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalraRo.Spring;
using GalraRo.Venda.Orcamento.Host.Manager;
using NHibernate;
using NHibernate.Tool.hbm2ddl;
using Spring.Data.NHibernate;

namespace GalraRo.Venda.Orcamento.Host
{
    /// <summary>
    /// The Orcamento host, the program's start: builds the container (ObjectFactory) and opens one
    /// ServiceHost per service object of it on net.tcp://localhost:{wcfPort}/{service}, with metadata on
    /// wcfMexPort, until it is stopped. HostManager starts it as "sessionId wcfPort wcfMexPort".
    /// Mono's net.tcp transport binds one socket per listener and has no port sharing, so each ServiceHost
    /// listens on a loopback port of its own and the two public ports hand each connection on to the service
    /// that the Via of its net.tcp preamble names. With the argument "criarbanco" it makes the database instead.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.FirstOrDefault() == "criarbanco")
            {
                CriarBanco((LocalSessionFactoryObject)ObjectFactory.GetObject("&SessionFactory"));
                return;
            }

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
            var portas = new Dictionary<string, int>();
            foreach (var id in ObjectFactory.GetObjectDefinitionNames())
            {
                var objeto = ObjectFactory.GetObject(id);
                var contrato = objeto?.GetType().GetInterfaces()
                    .FirstOrDefault(i => i.IsDefined(typeof(ServiceContractAttribute), false)
                        && i.GetMethods().Any(m => m.IsDefined(typeof(OperationContractAttribute), false)));
                if (contrato == null) continue;

                // The service is described by its own class; each call runs on the container's object
                // (with its transaction and context proxies), handed in by ObjetoDoContainer.
                var nome = contrato.Name.Substring(1);
                var servico = new ServiceHost(ObjectFactory.GetTarget(objeto).GetType());
                servico.Description.Behaviors.Add(new ObjetoDoContainer(id));
                servico.Description.Behaviors.Find<ServiceBehaviorAttribute>().IncludeExceptionDetailInFaults = true;
                servico.AddServiceEndpoint(contrato, HostManager.NetTcpBinding, new Uri(host.GetWcfFullAddress() + nome), Interno(portas, nome));
                servico.Description.Behaviors.Add(new ServiceMetadataBehavior());
                servico.AddServiceEndpoint(typeof(IMetadataExchange), MetadataExchangeBindings.CreateMexTcpBinding(), new Uri(host.GetWcMexfFullAddress() + nome + "/mex"), Interno(portas, nome + "/mex"));
                // Mono's dispatcher stops accepting once it holds as many channels as its throttle allows (ten), and it
                // keeps the channel of a connection that a client left unclosed: each service takes any number.
                servico.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = int.MaxValue, MaxConcurrentCalls = int.MaxValue });
                servico.Open();
                abertos.Add(servico);
            }
            Rotear(host.WcfPort, portas);
            Rotear(host.WcfMexPort, portas);
            return abertos;
        }

        /// <summary>
        /// Makes the database anew on the session factory's connection: the tables of the mappings (SchemaExport,
        /// each script line handed to comandos), then schema.sql beside the program, with the tables, columns and
        /// functions that given SQL reads and no mapping makes.
        /// </summary>
        public static void CriarBanco(LocalSessionFactoryObject fabrica, Action<string> comandos = null)
        {
            new SchemaExport(fabrica.Configuration).Create(comandos ?? (_ => { }), true);
            using (var sessao = ((ISessionFactory)fabrica.GetObject()).OpenSession())
            using (var comando = sessao.Connection.CreateCommand())
            {
                comando.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                comando.ExecuteNonQuery();
            }
        }

        private static Uri Interno(Dictionary<string, int> portas, string caminho)
        {
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            portas[caminho] = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            return new Uri($"net.tcp://localhost:{portas[caminho]}/{caminho}");
        }

        private static void Rotear(int porta, Dictionary<string, int> portas)
        {
            var publica = TcpListener.Create(porta);
            publica.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var cliente = publica.AcceptTcpClient();
                    Task.Run(() => Encaminhar(cliente, portas));
                }
            }) { IsBackground = true }.Start();
        }

        private static int _origens;

        // The preamble: the version record (3 bytes), the mode record (2), the via record (its type byte, the via's length,
        // 7-bit encoded, and the via), then the encoding and other records up to the preamble end (0x0C), all handed on to
        // the service as read. The service answers it with one byte (0x0B, or a fault record).
        private static async Task Encaminhar(TcpClient cliente, Dictionary<string, int> portas)
        {
            using (cliente)
            {
                var entrada = cliente.GetStream();
                var lidos = new MemoryStream();
                // A connection closed before its preamble (as HostManager's check that the port listens) ends here.
                int Ler() { var b = entrada.ReadByte(); if (b < 0) throw new EndOfStreamException(); lidos.WriteByte((byte)b); return b; }
                byte[] LerTexto()
                {
                    int tamanho = 0, deslocamento = 0, parte;
                    do { parte = Ler(); tamanho |= (parte & 0x7F) << deslocamento; deslocamento += 7; } while ((parte & 0x80) != 0);
                    var texto = new byte[tamanho];
                    for (var i = 0; i < tamanho; i++) texto[i] = (byte)Ler();
                    return texto;
                }
                for (var i = 0; i < 6; i++) Ler();
                var via = LerTexto();
                for (int registro; (registro = Ler()) != 0x0C;)
                    if (registro == 0x03) Ler(); else LerTexto();

                if (!portas.TryGetValue(new Uri(Encoding.UTF8.GetString(via)).AbsolutePath.Trim('/'), out var destino)) return;
                // Mono's listener now and then leaves an accepted connection unserved, and it passes over one whose remote
                // end point equals that of a channel it still holds: each attempt comes from a loopback address of its
                // own, and one whose preamble gets no answer in ten seconds is given up for the next.
                for (var tentativa = 0; tentativa < 6; tentativa++)
                {
                    var origem = Interlocked.Increment(ref _origens) % 0xFFFFFE + 1;
                    using (var servico = new TcpClient(new IPEndPoint(new IPAddress(new byte[] { 127, (byte)(origem >> 16), (byte)(origem >> 8), (byte)origem }), 0)))
                    {
                        await servico.ConnectAsync(IPAddress.Loopback, destino);
                        var saida = servico.GetStream();
                        lidos.WriteTo(saida);
                        var resposta = new byte[1];
                        var lida = saida.ReadAsync(resposta, 0, 1);
                        if (await Task.WhenAny(lida, Task.Delay(10000)) != lida) continue;
                        if (await lida == 0) return;
                        entrada.Write(resposta, 0, 1);
                        await Task.WhenAny(entrada.CopyToAsync(saida), saida.CopyToAsync(entrada));
                        return;
                    }
                }
            }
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
