/*
 * Runs the licensing service in a separate AppDomain and calls it over HTTP. The domain's
 * generated config gives it a free port, the URL of a local HttpListener to register with, and a
 * one-second registration interval. The tests share one running service through the class fixture.
 * They read the encrypted machine and user data, open and close a dedicated port, check the CORS
 * and private-network headers, and wait for the registration POST. Two more tests each start a
 * domain of their own: one runs the program's entry point to check log retention, the other runs
 * Mono's installutil against a temporary registry.
 */
using GalraRo.Core.Security.Cryptography;
using GalraRo.Seguranca.Licenciamento.WS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security;
using System.Threading.Tasks;
using Xunit;

namespace GalraRo.Tests.Licenciamento
{
    /// <summary>
    /// O servico no ar como o mono-service o inicia (StartService), num AppDomain com o App.config que lhe
    /// da uma porta livre e o site de registro (um HttpListener deste teste).
    /// </summary>
    public sealed class ServicoNoAr : IDisposable
    {
        /// <summary>
        /// Taken once when the fixture is built and passed to the service as 'port'; Url uses it
        /// unless another port is given.
        /// </summary>
        public readonly int Porta = PortaLivre();
        /// <summary>
        /// Listens on a second free port that the service gets as urlsSite, so registration
        /// requests arrive here.
        /// </summary>
        public readonly HttpListener Site = new HttpListener();
        public readonly HttpClient Http = new HttpClient();
        private readonly AppDomain _dominio;
        /// <summary>
        /// Static because DoCallBack runs Iniciar and Parar inside the other domain, where static
        /// fields are that domain's own; the instance lives there, not in the test domain.
        /// </summary>
        private static object _servico;

        public ServicoNoAr()
        {
            var portaSite = PortaLivre();
            Site.Prefixes.Add($"http://localhost:{portaSite}/");
            // The listener is up before the service's domain starts, so the service's first
            // registration has somewhere to go.
            Site.Start();

            _dominio = Dominio(("port", Porta.ToString()), ("urlsSite", $"http://localhost:{portaSite}"), ("intervaloRegistroSegundos", "1"));
            // Iniciar runs in the new domain, so the service reads that domain's config file.
            _dominio.DoCallBack(Iniciar);
        }

        // Por reflexao: ServiceBase (System.ServiceProcess) nao e referenciado pelo projeto de teste.
        private static void Iniciar()
        {
            // The instance is kept in the domain's static field so that Parar can reach it later.
            _servico = Activator.CreateInstance(typeof(LicenciamentoService));
            _servico.GetType().GetMethod("StartService").Invoke(_servico, null);
        }

        /// <summary>
        /// This only works when run in the same domain as Iniciar, the only place _servico was set.
        /// </summary>
        private static void Parar() => _servico.GetType().GetMethod("Stop").Invoke(_servico, null);

        public string Url(string acao, int? porta = null) => $"http://localhost:{porta ?? Porta}/api/licenciamento/{acao}";

        public void Dispose()
        {
            // The service is stopped before its domain is unloaded, and the site listener is
            // closed last.
            _dominio.DoCallBack(Parar);
            AppDomain.Unload(_dominio);
            Site.Close();
        }

        public static int PortaLivre()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once so
            // the port can be handed on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return porta;
        }

        /// <summary>Um AppDomain deste teste cujo arquivo de configuracao traz estes appSettings.</summary>
        public static AppDomain Dominio(params (string Chave, string Valor)[] appSettings)
        {
            // Each call writes a fresh temp file; SecurityElement.Escape keeps the XML well formed
            // when a value such as a URL or path holds '&' or '<'.
            var config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings>"
                + string.Concat(appSettings.Select(s => $"<add key=\"{s.Chave}\" value=\"{SecurityElement.Escape(s.Valor)}\" />"))
                + "</appSettings></configuration>");

            // ApplicationBase is the test assembly's folder, so the service assembly loads from
            // there, and the generated file replaces the domain's config.
            return AppDomain.CreateDomain("Licenciamento", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(new Uri(typeof(ServicoNoAr).Assembly.CodeBase).LocalPath),
                ConfigurationFile = config
            });
        }
    }

    public class LicenciamentoTests : IClassFixture<ServicoNoAr>
    {
        private const string Chave = "<chave-de-licenciamento>";
        private readonly ServicoNoAr _servico;

        public LicenciamentoTests(ServicoNoAr servico)
        {
            _servico = servico;
        }

        /// <summary>
        /// Payloads and the registration's Dados field are AES-encrypted JSON; decrypting with
        /// Chave and parsing gives the object.
        /// </summary>
        private static JObject Decifrar(string encriptado) => JObject.Parse(AESCryptor.Decrypt(encriptado, Chave));

        /// <summary>
        /// The endpoint answers with a JSON string literal, so it is deserialized to a string
        /// before being decrypted.
        /// </summary>
        private async Task<JObject> Obter(string url) => Decifrar(JsonConvert.DeserializeObject<string>(await _servico.Http.GetStringAsync(url)));

        [Fact]
        public async Task Obter_devolve_maquina_e_usuario_encriptados()
        {
            var dados = await Obter(_servico.Url("obter"));

            Assert.Equal(Environment.MachineName, (string)dados["Maquina"]);
            Assert.Equal(Environment.UserName, (string)dados["Usuario"]);
            Assert.Equal(-1, (int)dados["SessionId"]);
        }

        [Fact]
        public async Task ObterPorta_abre_porta_dedicada_que_responde_e_fecha()
        {
            // obterPorta answers with the new port as plain text, not encrypted JSON.
            var porta = int.Parse(await _servico.Http.GetStringAsync(_servico.Url("obterPorta")));

            // Both the port argument and the base URL point at the dedicated listener.
            var dados = await Obter(_servico.Url($"obter?port={porta}", porta));
            Assert.Equal(Environment.UserName, (string)dados["Usuario"]);

            var fechou = false;
            // Polls every 100 ms for up to about five seconds; the first connect that throws
            // SocketException shows the port has closed after its single answer.
            for (var tentativa = 0; tentativa < 50 && !fechou; tentativa++)
            {
                await Task.Delay(100);
                try { new TcpClient().Connect(IPAddress.Loopback, porta); }
                catch (SocketException) { fechou = true; }
            }
            Assert.True(fechou);
        }

        [Fact]
        public async Task Preflight_e_rede_privada_recebem_os_cabecalhos_cors()
        {
            // A preflight asks for GET with private-network access; the answer must echo the
            // origin and allow both the method and the private network.
            var preflight = new HttpRequestMessage(HttpMethod.Options, _servico.Url("obter"));
            preflight.Headers.Add("Origin", "http://site.example");
            preflight.Headers.Add("Access-Control-Request-Method", "GET");
            preflight.Headers.Add("Access-Control-Request-Private-Network", "true");
            var resposta = await _servico.Http.SendAsync(preflight);

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.Equal("http://site.example", resposta.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("GET", resposta.Headers.GetValues("Access-Control-Allow-Methods").Single());
            Assert.Equal("true", resposta.Headers.GetValues("Access-Control-Allow-Private-Network").Single());

            var chamada = new HttpRequestMessage(HttpMethod.Get, _servico.Url("obter"));
            chamada.Headers.Add("Origin", "http://site.example");
            chamada.Headers.Add("Access-Control-Request-Private-Network", "true");
            resposta = await _servico.Http.SendAsync(chamada);

            // The actual GET answers with '*' as its origin rather than the echoed one, and it
            // still allows the private network.
            Assert.Equal("*", resposta.Headers.GetValues("Access-Control-Allow-Origin").Single());
            Assert.Equal("true", resposta.Headers.GetValues("Access-Control-Allow-Private-Network").Single());
        }

        [Fact]
        public async Task Registro_publica_maquina_e_usuario_no_site()
        {
            // Takes the next request the site receives and fails if none comes within 20 seconds;
            // with the one-second interval, a registration is soon due.
            var recebido = _servico.Site.GetContextAsync();
            Assert.Same(recebido, await Task.WhenAny(recebido, Task.Delay(20000)));

            var contexto = await recebido;
            var pedido = contexto.Request;
            var corpo = JObject.Parse(new StreamReader(pedido.InputStream).ReadToEnd());
            // The response is closed without a body because only the request is checked.
            contexto.Response.Close();

            Assert.Equal("POST /Licenciamento/RegistrarAgente", pedido.HttpMethod + " " + pedido.Url.AbsolutePath);
            Assert.Equal(Environment.MachineName, (string)corpo["Maquina"]);
            // Maquina arrives in clear, while the user is only inside the encrypted Dados.
            Assert.Equal(Environment.UserName, (string)Decifrar((string)corpo["Dados"])["Usuario"]);
        }

        [Fact]
        public void Inicio_apaga_logs_mais_antigos_que_a_retencao()
        {
            // A fresh temporary folder, so only these two files are subject to retention.
            var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var antigo = Path.Combine(pasta, "Licenciamento-20200101.log");
            var recente = Path.Combine(pasta, "Licenciamento-20200102.log");
            File.WriteAllText(antigo, "");
            File.WriteAllText(recente, "");
            // Against ten days of retention, the eleven-day-old file should be deleted and the
            // nine-day-old file kept.
            File.SetLastWriteTime(antigo, DateTime.Now.AddDays(-11));
            File.SetLastWriteTime(recente, DateTime.Now.AddDays(-9));
            var dominio = ServicoNoAr.Dominio(("logsFolderPath", Path.Combine(pasta, "Licenciamento-{Date}.log")), ("diasRetencaoLogs", "10"));

            // Program.Main; fora do mono-service o ServiceBase.Run volta logo.
            dominio.DoCallBack(() => typeof(LicenciamentoService).Assembly.EntryPoint.Invoke(null, null));
            // The domain is unloaded once Main returns, and the files are checked afterwards.
            AppDomain.Unload(dominio);

            Assert.False(File.Exists(antigo));
            Assert.True(File.Exists(recente));
        }

        [Fact]
        public void Installutil_grava_e_remove_a_politica_do_navegador()
        {
            // The service executable's own config supplies the urlsSite that the written policy
            // must contain.
            var exe = new Uri(typeof(LicenciamentoService).Assembly.CodeBase).LocalPath;
            var urlSite = ConfigurationManager.OpenExeConfiguration(exe).AppSettings.Settings["urlsSite"].Value;
            // A temporary folder used as Mono's registry through MONO_REGISTRY_PATH, so installing
            // writes only there.
            var registro = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The value file under LocalMachine that holds the browser's local network access
            // policy.
            var politica = Path.Combine(registro, "LocalMachine", "software", "policies", "google", "chrome", "localnetworkaccessallowedforurls", "values.xml");

            InstallUtil(registro, exe, "");
            Assert.Contains(urlSite, File.ReadAllText(politica));

            // '/u ' uninstalls; the trailing space separates it from the quoted file name.
            InstallUtil(registro, exe, "/u ");
            Assert.False(File.Exists(politica));
        }

        // O installutil do Mono toma um caminho que comeca com '/' por opcao: roda na pasta do exe.
        private static void InstallUtil(string registro, string exe, string opcao)
        {
            var inicio = new ProcessStartInfo("mono", $"/usr/lib/mono/4.5/installutil.exe {opcao}\"{Path.GetFileName(exe)}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(exe)
            };
            inicio.EnvironmentVariables["MONO_REGISTRY_PATH"] = registro;

            using (var processo = Process.Start(inicio))
            {
                // Standard output is read to the end before WaitForExit, so a full output buffer
                // cannot stall the process.
                processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
            }
        }
    }
}
