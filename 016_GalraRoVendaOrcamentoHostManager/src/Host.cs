/*
 * Describes a hosted WCF server process by its address, two ports, process id, start time, last
 * access and idle timeout. IsIdle decides whether the host can be treated as idle: either its
 * timeout has passed or a REST query reports that its application session has ended. The two
 * session queries do the same lookup, one through a shared HTTP client and one through a client
 * created per call. ValidatePorts and UpdateAddresses return the instance so calls can be chained.
 * Hosts compare equal by process id.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace GalraRo.Venda.Orcamento.Host.Manager
{
    public class Host
    {
        public string Address { get; set; }
        public int WcfPort { get; set; }
        public int WcfMexPort { get; set; }
        public DateTime InitializationTime { get; set; }
        public DateTime LastAccess { get; set; }
        public int ProcessId { get; set; }

        /// <summary>
        /// Compared against whole elapsed minutes since LastAccess. The comparison is strict, so a
        /// host is idle only after it has gone past this many minutes.
        /// </summary>
        public int MinutesToTimeOut { get; set; }

        public Host()
        {
            // LastAccess is not set here, so it stays DateTime.MinValue. Until a caller sets it,
            // IsIdle returns true through the timeout check alone.
            this.InitializationTime = DateTime.Now;
        }

        public bool IsIdle(int oidSessaoAplicativo)
        {
            // With LastAccess at 10:00, a timeout of 30 and the time now 10:31, 31 > 30 and the
            // host is idle. At exactly 10:30 it is not idle. The HTTP session check runs only when
            // the time check is false.
            return (DateTime.Now - this.LastAccess).TotalMinutes > this.MinutesToTimeOut || this.SessionHasEnded(oidSessaoAplicativo);
        }

        public bool SessionHasEnded(int oidSessaoAplicativo)
        {
            bool terminoSessao = false;

            try
            {
                var httpClient = GalraRo.Infrastructure.CC.Core.Net.HttpClientServiceCollectionSingleton.getClient();
                var strOidSessaoAplicativo = oidSessaoAplicativo.ToString();

                // The shared client's BaseAddress cannot change once it has sent a request, so the address is made whole here.
                var requestSessionTerminado = httpClient.GetAsync(new System.Uri(new System.Uri(GalraRo.Core.Security.AuthConfig.RestApiBaseAddress), "api/sessaoAplicativo?oidSessaoAplicativo=" + System.Web.HttpUtility.UrlEncode(strOidSessaoAplicativo))).Result;

                // A null or non-success response gives null here, and the method then returns
                // false.
                string jsonSessionTerminado = (requestSessionTerminado != null && requestSessionTerminado.IsSuccessStatusCode) ? requestSessionTerminado.Content.ReadAsStringAsync().Result : null;

                if (jsonSessionTerminado != null)
                {
                    var sessaoAplicativo = JsonConvert.DeserializeObject<SessaoAplicativo>(jsonSessionTerminado);

                    // If the body deserializes to null, such as a JSON null, the session is
                    // treated as ended. Otherwise it has ended only when TerminoSessao has a
                    // value.
                    if (sessaoAplicativo != null)
                        terminoSessao = sessaoAplicativo.TerminoSessao.HasValue;
                    else
                        terminoSessao = true;
                }
            }
            catch (Exception ex)
            {
                var log = new GalraRo.Core.Logging.LogMU("Host.SessionHasEnded");
                log.Error(string.Format("Falha ao verificar se sessao {0} foi finalizada {1}", oidSessaoAplicativo, GalraRo.Infrastructure.CC.Core.ObterStackTraceCompleta.Obter(ex)));

                // Any failure, including a timeout or bad JSON, reports the session as still open,
                // so IsIdle falls back on the time check alone.
                terminoSessao = false;
            }
            return terminoSessao;
        }

        public bool SessionHasEndedForMultipleClients(int oidSessaoAplicativo)
        {
            bool terminoSessao = false;

            try
            {
                // A fresh client is disposed at the end of each call, so its BaseAddress can be
                // set before the request.
                using (var httpClient = new HttpClient())
                {
                    var strOidSessaoAplicativo = oidSessaoAplicativo.ToString();

                    httpClient.BaseAddress = new System.Uri(GalraRo.Core.Security.AuthConfig.RestApiBaseAddress);
                    var requestSessionTerminado = httpClient.GetAsync("api/sessaoAplicativo?oidSessaoAplicativo=" + System.Web.HttpUtility.UrlEncode(strOidSessaoAplicativo)).Result;

                    string jsonSessionTerminado = (requestSessionTerminado != null && requestSessionTerminado.IsSuccessStatusCode) ? requestSessionTerminado.Content.ReadAsStringAsync().Result : null;

                    if (jsonSessionTerminado != null)
                    {
                        var sessaoAplicativo = JsonConvert.DeserializeObject<SessaoAplicativo>(jsonSessionTerminado);

                        if (sessaoAplicativo != null)
                            terminoSessao = sessaoAplicativo.TerminoSessao.HasValue;
                        else
                            terminoSessao = true;
                    }
                }
            }
            catch (Exception ex)
            {
                var log = new GalraRo.Core.Logging.LogMU("Host.SessionHasEnded");
                log.Error(string.Format("Falha ao verificar se sessao {0} foi finalizada {1}", oidSessaoAplicativo, GalraRo.Infrastructure.CC.Core.ObterStackTraceCompleta.Obter(ex)));

                terminoSessao = false;
            }
            return terminoSessao;
        }

        public string GetWcfFullAddress() => new UriBuilder(this.Address) { Port = this.WcfPort }.ToString();
        public string GetWcMexfFullAddress() => new UriBuilder(this.Address) { Port = this.WcfMexPort }.ToString();

        public Host ValidatePorts()
        {
            // The equality check runs first, so a pair such as 0 and 0 is reported as equal ports
            // rather than as out of range.
            if (this.WcfPort == this.WcfMexPort)
                throw new Core.Exceptions.DomainLayerException("Portas do servidor do Wcf e WcfMef não podem ser iguais.");

            if (this.WcfPort <= 0 || this.WcfPort > 65535)
                throw new Core.Exceptions.DomainLayerException("Portas do servidor do Wcf [" + this.WcfPort.ToString() + "] é inválida.");

            if (this.WcfMexPort <= 0 || this.WcfMexPort > 65535)
                throw new Core.Exceptions.DomainLayerException("Portas do servidor do WcfMex [" + this.WcfMexPort.ToString() + "] é inválida.");

            return this;
        }

        public Host UpdateAddresses()
        {
            this.GetWcfFullAddress();
            this.GetWcMexfFullAddress();

            return this;
        }

        public override string ToString()
        {
            return string.Format("Host PID: {0}, End. WCF: {1}", ProcessId, GetWcfFullAddress());
        }

        public override bool Equals(object obj)
        {
            // Only ProcessId is compared, so two hosts with the same PID but different addresses
            // or ports are equal.
            return obj != null && obj is Host && ((obj as Host).ProcessId == this.ProcessId);
        }
    }
}
