using Microsoft.Owin.Hosting;
using System;

namespace GalraRo.Web.WebApi
{
    /// <summary>
    /// A Web API de TStartup no ar em http://localhost:{Port}/ ate o Dispose.
    /// </summary>
    public class WebApiHost<TStartup> : IDisposable
    {
        private readonly IDisposable _webApp;

        public WebApiHost(int port)
        {
            Port = port;
            _webApp = WebApp.Start<TStartup>(url: "http://localhost:" + port + "/");
        }

        public int Port { get; }

        public void Dispose()
        {
            _webApp.Dispose();
        }

        public override string ToString()
        {
            return "http://localhost:" + Port + "/";
        }
    }
}
