/*
 * Self-hosts the ASP.NET example. Main creates an ASP.NET application domain rooted at the parent
 * of the bin folder, gets a SiteHost proxy living in that domain and calls Listen through it.
 * Listen takes HttpListener requests one at a time and hands each to HttpRuntime wrapped in
 * ListenerWorkerRequest. That wrapper reads the request from, and writes the response to, the
 * HttpListenerContext.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace GalraRo.Web.Example
{
    /// <summary>
    /// Serves this folder as an ASP.NET application on http://localhost:{port}/ (default 8091). It stands in for
    /// xsp4, whose Debian build (4.2) cannot start on Mono 6.8: its entry class needs Mono.Security's removed TLS types.
    /// Usage: mono bin/GalraRo.Web.Example.exe [port]   (from this folder)
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8091";
            // BaseDirectory is the bin folder, so appending ".." gives its parent; GetFullPath
            // resolves it to an absolute path.
            string root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "..");
            // The result is a proxy to a SiteHost created in the new domain, which is why the
            // class derives from MarshalByRefObject; the type's assembly has to be loadable from
            // the root's bin folder.
            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", root);
            Console.WriteLine($"GalraRo.Web.Example serving {root} on http://localhost:{port}/");
            host.Listen($"http://localhost:{port}/");
        }

        public void Listen(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // GetContext blocks until the next request arrives; this loop never ends, so Main
            // never returns.
            while (true)
                HttpRuntime.ProcessRequest(new ListenerWorkerRequest(listener.GetContext()));
        }

        /// <summary>
        /// A null lease keeps the cross-domain proxy alive for as long as Listen runs.
        /// </summary>
        public override object InitializeLifetimeService() => null;
    }

    /// <summary>One HttpListener request handed to ASP.NET.</summary>
    internal class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext _context;

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
        {
            _context = context;
        }

        public override string GetHttpVerbName() => _context.Request.HttpMethod;
        public override string GetRawUrl() => _context.Request.RawUrl;
        public override string GetRemoteAddress() => _context.Request.RemoteEndPoint.Address.ToString();
        public override string GetServerName() => _context.Request.Url.Host;
        public override int GetLocalPort() => _context.Request.Url.Port;
        /// <summary>
        /// The index is mapped to the standard header name, then read from the listener's headers.
        /// </summary>
        public override string GetKnownRequestHeader(int index) => _context.Request.Headers[GetKnownRequestHeaderName(index)];
        public override string GetUnknownRequestHeader(string name) => _context.Request.Headers[name];

        /// <summary>
        /// Each entry is a name and value pair; known headers are included here as well.
        /// </summary>
        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = _context.Request.Headers;
            var all = new string[headers.Count][];
            for (int i = 0; i < headers.Count; i++)
                all[i] = new[] { headers.GetKey(i), headers.Get(i) };
            return all;
        }

        public override int ReadEntityBody(byte[] buffer, int size) => _context.Request.InputStream.Read(buffer, 0, size);
        /// <summary>
        /// Only the code is passed on; the status description is dropped.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) => _context.Response.StatusCode = statusCode;
        public override void SendKnownResponseHeader(int index, string value) => SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // Content-Length is never forwarded, so the listener frames the response body itself.
            if (name == "Content-Length") return;
            // Content-Type and Location are set through their dedicated response properties
            // instead of AppendHeader.
            if (name == "Content-Type") _context.Response.ContentType = value;
            else if (name == "Location") _context.Response.RedirectLocation = value;
            else _context.Response.AppendHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) => _context.Response.OutputStream.Write(data, 0, length);
        /// <summary>
        /// Closing the response sends it and finishes this request.
        /// </summary>
        public override void EndOfRequest() => _context.Response.Close();
    }
}
