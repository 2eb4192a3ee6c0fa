/*
 * Gives each web test a fresh ASP.NET application domain rooted in a temporary folder, so
 * configuration and static state start anew every time. RunAlone picks a free port and writes a
 * Web.config built from the test assembly's own config plus GalraRo settings pointing at that
 * port. It links the test binaries as the folder's bin and has ApplicationHost create a
 * DomainRunner inside the new domain. DomainRunner stores the port and folder as domain data, runs
 * the body and returns any failure as text, which RunAlone rethrows after unloading the domain.
 * Inside the body, NewHttpContext and TestWorkerRequest fake a request with a session, and
 * StandInServer answers outgoing HTTP calls on the chosen port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Xml.Linq;

namespace GalraRo.Tests.Web
{
    /// <summary>
    /// Runs a test body in a fresh ASP.NET AppDomain (as a web app runs) whose Web.config carries the settings GalraRo.Web reads (appSettings of
    /// AuthConfig and CacheConfig, storages/localServer, supportedBrowsers), so statics start afresh for each test.
    /// The body gets a free localhost port ("port") for its stand-in servers and a scratch folder ("dir").
    /// </summary>
    internal static class WebDomain
    {
        /// <summary>
        /// Both values come from data that DomainRunner.Run sets in the ASP.NET domain, so they
        /// work only inside a running body. Elsewhere GetData returns null, and unboxing it to int
        /// throws.
        /// </summary>
        public static int Port => (int)AppDomain.CurrentDomain.GetData("port");
        public static string Dir => (string)AppDomain.CurrentDomain.GetData("dir");

        private static readonly object OneAtATime = new object();

        /// <summary>One at a time: Mono's remoting does not take ASP.NET domains made in parallel.</summary>
        public static void Run(CrossAppDomainDelegate body)
        {
            lock (OneAtATime)
                RunAlone(body);
        }

        private static void RunAlone(CrossAppDomainDelegate body)
        {
            // Binding to port 0 lets the system choose a free loopback port. The listener stops at
            // once, leaving that port free for a StandInServer in the body.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // A Guid in N format gives each run its own folder, so runs never share a config or
            // files.
            string dir = Path.Combine(Path.GetTempPath(), "galraro-web-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Saved as Web.config in the folder that becomes the application's physical path, so
            // the new domain loads these settings as its configuration.
            Config(port, dir).Save(Path.Combine(dir, "Web.config"));
            // ASP.NET loads assemblies from the application's bin folder. Linking it to the test
            // output directory makes DomainRunner, the tests and GalraRo loadable there, so the
            // link must exist before the host is created.
            symlink(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(dir, "bin"));
            try
            {
                // Creates the domain with virtual path / over the folder and returns a proxy to a
                // DomainRunner living inside it.
                var runner = (DomainRunner)ApplicationHost.CreateApplicationHost(typeof(DomainRunner), "/", dir);
                // The delegate is carried into the other domain. The tests pass static methods, so
                // no target object has to cross with it.
                string failure = runner.Run(body, port, dir);
                // Unloading comes before the failure is thrown, so the domain is released either
                // way. A refused unload is ignored so that it cannot replace the test's own
                // result.
                try { AppDomain.Unload(runner.Domain); } catch (CannotUnloadAppDomainException) { }
                if (failure != null)
                    throw new Xunit.Sdk.XunitException(failure);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [DllImport("libc")]
        private static extern int symlink(string target, string linkPath);

        /// <summary>Lives in the ASP.NET domain: runs the body, keeping its failure as text (assertions do not cross domains).</summary>
        public class DomainRunner : MarshalByRefObject
        {
            /// <summary>
            /// Read through the proxy, this returns the ASP.NET domain itself, which lets RunAlone
            /// unload it.
            /// </summary>
            public AppDomain Domain => AppDomain.CurrentDomain;

            public string Run(CrossAppDomainDelegate body, int port, string dir)
            {
                // Set before the body runs, so Port and Dir resolve inside it.
                AppDomain.CurrentDomain.SetData("port", port);
                AppDomain.CurrentDomain.SetData("dir", dir);
                try
                {
                    body();
                    // Null means success; RunAlone turns any returned text into an xunit failure.
                    return null;
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
            }
        }

        /// <summary>The test assembly's own config (binding redirects ...) plus the Web settings.</summary>
        private static XDocument Config(int port, string dir)
        {
            string own = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // Starting from the test assembly's own config keeps its settings. When there is none,
            // an empty configuration root is used.
            var doc = File.Exists(own) ? XDocument.Load(own) : new XDocument(new XElement("configuration"));
            var root = doc.Root;
            var sections = root.Element("configSections");
            if (sections == null)
                root.AddFirst(sections = new XElement("configSections"));
            // Declares localServer inside a storages group and supportedBrowsers at top level.
            // Both are read with NameValueSectionHandler as key/value pairs.
            sections.Add(new XElement("sectionGroup", new XAttribute("name", "storages"), Section("localServer")), Section("supportedBrowsers"));
            var appSettings = root.Element("appSettings");
            if (appSettings == null)
                root.Add(appSettings = new XElement("appSettings"));
            // The address settings all point at localhost on the chosen port, so token validation
            // and OAuth calls made by GalraRo.Web reach the StandInServer. The validation paths
            // take the token as {0} and the ip as {1}.
            appSettings.Add(Adds(new Dictionary<string, string>
            {
                { "RestApiBaseAddress", $"http://localhost:{port}/" },
                { "ValidateTokenPath", "api/seguranca/validarToken?token={0}&ip={1}" },
                { "ValidateTokenIntegracaoPath", "api/integracao/validarToken?token={0}&ip={1}" },
                { "AuthorizationEndpoint", $"http://localhost:{port}/oauth/authorize" },
                { "TokenEndpoint", $"http://localhost:{port}/oauth/token" },
                { "ClientIdentifier", "galraro-web" },
                { "ClientSecret", "segredo" },
                { "UserDataPath", "api/seguranca/usuario" },
                { "CacheAplicacaoAtivado", "true" },
                { "CacheUsuarioLogadoAtivado", "true" },
                { "CacheRequisicaoAtivado", "true" },
            }));
            // The localServer storage writes under the scratch folder and serves files from
            // /arquivos on the same port.
            root.Add(new XElement("storages", new XElement("localServer", Adds(new Dictionary<string, string>
            {
                { "physical-path", dir },
                { "url", $"http://localhost:{port}/arquivos" },
            }))));
            root.Add(new XElement("supportedBrowsers", Adds(new Dictionary<string, string> { { "browsers", "Chrome|50;Firefox" } })));
            return doc;
        }

        private static XElement Section(string name) =>
            new XElement("section", new XAttribute("name", name), new XAttribute("type", "System.Configuration.NameValueSectionHandler, System"));

        /// <summary>
        /// Each pair becomes an add element; for example, the pair url and x gives an add with key
        /// url and value x.
        /// </summary>
        private static IEnumerable<XElement> Adds(Dictionary<string, string> values) =>
            values.Select(v => new XElement("add", new XAttribute("key", v.Key), new XAttribute("value", v.Value)));

        /// <summary>A current HttpContext with an in-process session, as ASP.NET gives a request; a form makes it a POST.</summary>
        public static HttpContext NewHttpContext(string page = "", string query = "", string form = null, TextWriter output = null, params string[] headers)
        {
            // A null output becomes a StringWriter, so written responses always have somewhere to
            // go.
            var context = new HttpContext(new TestWorkerRequest(page, query, form, output ?? new StringWriter(), headers));
            // Attaches a writable in-process session with id sessao, a 20-minute timeout and the
            // new-session flag set, so session access during the test works.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("sessao", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Replaces any earlier current context, so later code calling HttpContext.Current sees
            // this request.
            HttpContext.Current = context;
            return context;
        }

        /// <summary>The bytes the response sent so far.</summary>
        public static byte[] ResponseBody(HttpContext context)
        {
            // Flush pushes buffered output through SendResponseFromMemory, which copies it into
            // Body. Without the flush, recent writes would be missing.
            context.Response.Flush();
            // HttpContext serves its HttpWorkerRequest through IServiceProvider. The cast holds
            // only for contexts made by NewHttpContext.
            return ((TestWorkerRequest)((IServiceProvider)context).GetService(typeof(HttpWorkerRequest))).Body.ToArray();
        }

        private sealed class TestWorkerRequest : SimpleWorkerRequest
        {
            /// <summary>
            /// Collects every response byte alongside the base class's output writer.
            /// </summary>
            public readonly MemoryStream Body = new MemoryStream();
            private readonly byte[] _form;
            private readonly string[][] _headers;

            public TestWorkerRequest(string page, string query, string form, TextWriter output, string[] headers) : base(page, query, output)
            {
                _form = form == null ? null : Encoding.UTF8.GetBytes(form);
                // Headers arrive as Name: value strings split at the first ': '. For example,
                // "Accept: a: b" gives Accept and "a: b".
                _headers = headers.Select(h => h.Split(new[] { ": " }, 2, StringSplitOptions.None)).ToArray();
            }

            /// <summary>
            /// A form makes the request a POST; otherwise it is a GET.
            /// </summary>
            public override string GetHttpVerbName() => _form == null ? "GET" : "POST";
            public override byte[] GetPreloadedEntityBody() => _form;
            /// <summary>
            /// The whole form is handed over preloaded, so ASP.NET never asks for more body bytes.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            /// <summary>
            /// All given headers are also reported as unknown ones, known names included.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders() => _headers;

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
                base.SendResponseFromMemory(data, length);
            }

            public override string GetKnownRequestHeader(int index)
            {
                // A given header wins, matched by exact name against the known header's name.
                string header = _headers.FirstOrDefault(h => h[0] == GetKnownRequestHeaderName(index))?[1];
                if (header != null || _form == null) return header;
                // With a form and no given header, Content-Type is form-urlencoded and
                // Content-Length is the UTF-8 byte count, so ASP.NET parses Request.Form. For
                // example, a=1&b=2 gives 7. Other known headers stay absent.
                return index == HeaderContentType ? "application/x-www-form-urlencoded" : index == HeaderContentLength ? _form.Length.ToString() : null;
            }
        }
    }

    /// <summary>A localhost HTTP server that answers each request with what the test says; records what it got.</summary>
    internal sealed class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Path and query of each request received, in arrival order. The listener thread fills it
        /// under a lock on the list itself.
        /// </summary>
        public readonly List<string> Requests = new List<string>();

        public StandInServer(int port, Func<HttpListenerRequest, Tuple<int, string>> answer)
        {
            // Listens on the same port that the Web.config names as the API address.
            _listener.Prefixes.Add($"http://localhost:{port}/");
            _listener.Start();
            // One background thread serves requests one at a time and never keeps the process
            // alive.
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, and that ends the
                    // thread.
                    try { context = _listener.GetContext(); } catch { return; }
                    lock (Requests) Requests.Add(context.Request.Url.PathAndQuery);
                    // The test's function picks the status and body from the request. A null body
                    // is sent as empty.
                    var reply = answer(context.Request);
                    context.Response.StatusCode = reply.Item1;
                    var bytes = Encoding.UTF8.GetBytes(reply.Item2 ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Closing the response sends it, letting the waiting caller continue.
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Close();
    }
}
