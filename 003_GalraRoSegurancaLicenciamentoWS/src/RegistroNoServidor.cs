/*
 * Sends a periodic heartbeat from this workstation to the configured sites. A timer fires
 * _Publicar immediately and then at every interval; each tick builds one encrypted body and POSTs
 * it to every URL. The site list comes from urlsSite and the interval from
 * intervaloRegistroSegundos, both read once at construction, so a config change needs a service
 * restart. Machines with more than one logged-on user skip the post, because the body carries a
 * single interactive user. Errors are logged per step and per site, so one unreachable site stops
 * neither the others nor the timer.
 */
using GalraRo.Core.Security.Cryptography;
using GalraRo.Windows;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace GalraRo.Seguranca.Licenciamento.WS
{
    /// <summary>
    /// Enquanto o servico estiver de pe, avisa periodicamente os sites do sistema da maquina e do
    /// usuario desta estacao, num POST leve.
    ///
    /// A liberacao de rede local (politica do Chrome/Edge) e responsabilidade de quem instala o
    /// servico, no MSI.
    /// </summary>
    internal sealed class RegistroNoServidor : IDisposable
    {
        /// <summary>
        /// Urls dos sites (raiz), separadas por ';'.
        /// Ex.: &lt;add key="urlsSite" value="https://site1.example;https://site2.example" /&gt;
        /// </summary>
        private const string ChaveUrls = "urlsSite";

        /// <summary>
        /// Seconds between posts. A missing, non-numeric, zero or negative value falls back to 60.
        /// </summary>
        private const string ChaveIntervalo = "intervaloRegistroSegundos";

        private const int IntervaloPadraoSegundos = 60;

        private const string Rota = "/Licenciamento/RegistrarAgente";

        /// <summary>
        /// One client is shared by all instances and ticks, with a 15-second timeout per request.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private readonly List<string> _urlsSite;
        private readonly TimeSpan _intervalo;
        private Timer _timer;

        public RegistroNoServidor()
        {
            _urlsSite = _ObterUrls().ToList();
            _intervalo = TimeSpan.FromSeconds(_ObterIntervaloSegundos());
        }

        public void Iniciar()
        {
            // With no URLs no timer is created, and Dispose then has nothing to stop.
            if (!_urlsSite.Any())
            {
                Log.Information($"{nameof(RegistroNoServidor)}: sem '{ChaveUrls}' no App.config, registro no servidor desligado");
                return;
            }

            Log.Information($"{nameof(RegistroNoServidor)}: versao={VersaoServico.Atual}, publicando em [{string.Join(", ", _urlsSite)}] a cada {_intervalo.TotalSeconds}s");

            // Primeira batida ja de cara.
            _timer = new Timer(_ => _Publicar(), null, TimeSpan.Zero, _intervalo);
        }

        public void Dispose()
        {
            // Disposing the timer stops further ticks but does not wait for a tick that is already
            // running.
            _timer?.Dispose();
            _timer = null;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Ticks can overlap when one lasts longer than the interval,
        /// for example five sites each hitting the 15-second timeout (75 s) against the default
        /// 60-second interval.
        /// </summary>
        private void _Publicar()
        {
            try
            {
                // If this check throws, the post still goes ahead.
                if (WindowsHelper.HasMultipleUserSessions())
                {
                    // Terminal service: o servidor serve varios usuarios.
                    Log.Information($"{nameof(RegistroNoServidor)}: mais de um usuario logado nesta maquina, registro por IP nao se aplica");
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Information($"{nameof(RegistroNoServidor)}: nao consegui verificar terminal service (" + ex.Message + "), seguindo");
            }

            string corpo;

            // A failure while building the body skips the whole tick for all sites.
            try
            {
                corpo = _MontarCorpo();
            }
            catch (Exception ex)
            {
                Log.Error($"{nameof(RegistroNoServidor)}: falhou ao montar os dados - {ex}");
                return;
            }

            foreach (var urlSite in _urlsSite)
            {
                _Enviar(urlSite, corpo);
            }
        }

        /// <summary>
        /// Mesmos dados do Obter() sem sessao de terminal service, encriptados, com a maquina e a
        /// versao em claro.
        /// </summary>
        private static string _MontarCorpo()
        {
            // Same shape as the data Obter returns when no terminal-service session is found:
            // SessionId -1 and no remote machine.
            var info = new
            {
                Maquina       = Environment.MachineName,
                MaquinaRemota = (string)null,
                Usuario       = WindowsHelper.GetCurrentUserName() ?? string.Empty,
                SessionId     = -1
            };

            var conteudo = AESCryptor.Encrypt(JsonConvert.SerializeObject(info), "<chave-de-licenciamento>");

            Log.Information($"{nameof(RegistroNoServidor)}: versao={VersaoServico.Atual} origem=[WMI Win32_ComputerSystem (usuario interativo), sem sessao de terminal service] maquina={info.Maquina} usuario={info.Usuario}");

            // The machine name and agent version travel in clear next to the encrypted Dados.
            return JsonConvert.SerializeObject(new
            {
                Dados        = conteudo,
                Maquina      = info.Maquina,
                VersaoAgente = VersaoServico.Atual
            });
        }

        private static void _Enviar(string urlSite, string corpo)
        {
            var url = urlSite.TrimEnd('/') + Rota;

            try
            {
                using (var conteudo = new StringContent(corpo, Encoding.UTF8, "application/json"))
                {
                    // Blocks the timer thread until a response arrives or the timeout expires. Any
                    // status other than 404 is only logged, so a failed post just waits for the
                    // next tick.
                    var resposta = Http.PostAsync(url, conteudo).GetAwaiter().GetResult();

                    if (resposta.StatusCode == HttpStatusCode.NotFound)
                    {
                        Log.Information($"{nameof(RegistroNoServidor)}: {url} respondeu 404 (site sem o endpoint novo)");
                        return;
                    }

                    Log.Information($"{nameof(RegistroNoServidor)}: {url} -> {(int)resposta.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                // Timeouts and network failures end up here and are only logged.
                Log.Information($"{nameof(RegistroNoServidor)}: " + url + " indisponivel - " + ex.Message);
            }
        }

        private static IEnumerable<string> _ObterUrls()
        {
            var urls = ConfigurationManager.AppSettings[ChaveUrls];

            if (string.IsNullOrWhiteSpace(urls))
                return Enumerable.Empty<string>();

            // Trailing slashes are kept here and removed only in _Enviar. Duplicates are not
            // removed, so a site listed twice gets two posts per tick.
            return urls
                .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(url => url.Trim())
                .Where(url => !string.IsNullOrEmpty(url));
        }

        private static int _ObterIntervaloSegundos()
        {
            return int.TryParse(ConfigurationManager.AppSettings[ChaveIntervalo], out int valor) && valor > 0
                ? valor
                : IntervaloPadraoSegundos;
        }
    }
}
