using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace GalraRo.Venda.Orcamento.Host.Manager
{
    /// <summary>
    /// Starts or finds the Orcamento host program (the executable named in the "orcamentoHost"
    /// section) for each client session and hands out the net.tcp address of a service on it.
    /// Hosts of other sessions that became idle are stopped.
    /// </summary>
    public static class HostManager
    {
        private static NameValueCollection Config =>
            ConfigurationManager.GetSection("orcamentoHost") is NameValueCollection section ? section : new NameValueCollection();

        private static int Setting(string key, int padrao) => int.TryParse(Config[key], out var valor) ? valor : padrao;

        private static readonly Dictionary<int, Host> Hosts = new Dictionary<int, Host>();

        /// <summary>Services are reached through WCF only when the setting "wcf" is "true".</summary>
        public static bool Wcf => Config["wcf"] == "true";

        /// <summary>The binding of the host's endpoints and of the clients' channels.</summary>
        public static NetTcpBinding NetTcpBinding => new NetTcpBinding(SecurityMode.None)
        {
            MaxReceivedMessageSize = int.MaxValue,
            MaxBufferSize = int.MaxValue,
            ReaderQuotas = XmlDictionaryReaderQuotas.Max
        };

        /// <summary>
        /// "GalraRo.Spring.Services.ServiceContext`1[[GalraRo.Comum.Servicos.IComumService, GalraRo, ...]]"
        /// gives "ComumService": the contract's name without its leading "I".
        /// </summary>
        public static string GetServiceNameFromFullNameRuntimeType(string fullName)
        {
            var contrato = Regex.Match(fullName, @"\[\[([^,\]]+)").Groups[1].Value;
            var nome = contrato.Substring(contrato.LastIndexOfAny(new[] { '.', '+' }) + 1);
            return nome.StartsWith("I") ? nome.Substring(1) : nome;
        }

        public static string GetOrCreateHostForMultipleClients(int sessionId, string serviceName)
        {
            lock (Hosts)
            {
                foreach (var idle in Hosts.Where(h => h.Key != sessionId && h.Value.IsIdle(h.Key)).ToList())
                {
                    Hosts.Remove(idle.Key);
                    Stop(idle.Value);
                }

                if (!Hosts.TryGetValue(sessionId, out var host) || !IsListening(host.WcfPort))
                    Hosts[sessionId] = host = FindOrStart(sessionId);

                host.LastAccess = DateTime.Now;
                return host.GetWcfFullAddress() + serviceName;
            }
        }

        /// <summary>
        /// Takes the first pair of ports, from the settings "wcfPort"/"wcfMexPort" on in steps of
        /// two, that no known host holds: a host already listening there is used; on a free pair
        /// the host program starts with the arguments "sessionId wcfPort wcfMexPort" and is waited for.
        /// </summary>
        private static Host FindOrStart(int sessionId)
        {
            var host = Enumerable.Range(0, 1000)
                .Select(i => new Host
                {
                    Address = Config["address"] ?? "net.tcp://localhost/",
                    WcfPort = Setting("wcfPort", 8523) + 2 * i,
                    WcfMexPort = Setting("wcfMexPort", 8524) + 2 * i,
                    MinutesToTimeOut = Setting("minutesToTimeOut", 20)
                })
                .First(h => Hosts.Values.All(k => k.WcfPort != h.WcfPort && k.WcfMexPort != h.WcfMexPort)
                            && (IsListening(h.WcfPort) || !IsListening(h.WcfMexPort)))
                .ValidatePorts();
            if (IsListening(host.WcfPort))
                return host.UpdateAddresses();

            // A relative path of the executable is taken from the application's folder.
            var executavel = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Config["executable"]);
            var processo = Process.Start(new ProcessStartInfo(executavel, $"{sessionId} {host.WcfPort} {host.WcfMexPort}")
            {
                UseShellExecute = false
            });
            host.ProcessId = processo.Id;

            var limite = DateTime.Now.AddSeconds(Setting("startTimeOutSeconds", 120));
            while (!IsListening(host.WcfPort))
            {
                if (processo.HasExited || DateTime.Now > limite)
                    throw new Core.Exceptions.DomainLayerException($"Servidor de aplicação não iniciou: {host}");
                Thread.Sleep(500);
            }
            return host.UpdateAddresses();
        }

        private static void Stop(Host host)
        {
            try
            {
                if (host.ProcessId > 0)
                {
                    // Waited for, so that its ports are free before FindOrStart looks at them.
                    var processo = Process.GetProcessById(host.ProcessId);
                    processo.Kill();
                    processo.WaitForExit();
                }
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
            {
                // already ended
            }
        }

        // A refused port answers at once; the wait is for a busy machine, whose thread pool completes the connect late.
        private static bool IsListening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                    return client.ConnectAsync("localhost", port).Wait(5000) && client.Connected;
            }
            catch (AggregateException)
            {
                return false;
            }
        }
    }
}
