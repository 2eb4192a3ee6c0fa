// Stand-in for Microsoft.Owin.Hosting's WebApp.Start: runs TStartup.Configuration and serves the pipeline with HttpListener.
using Microsoft.Owin;
using Owin;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                .Invoke(Activator.CreateInstance<TStartup>(), new object[] { app });
            return new OwinHttpListener(url, app.Build());
        }
    }

    internal sealed class OwinHttpListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<IOwinContext, Task> _app;
        private int _emAndamento;
        private bool _parando;

        public OwinHttpListener(string url, Func<IOwinContext, Task> app)
        {
            _app = app;
            _listener.Prefixes.Add(url);
            _listener.Start();
            Task.Run(_Aceitar);
        }

        private async Task _Aceitar()
        {
            while (!_parando)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                Interlocked.Increment(ref _emAndamento);
                _ = Task.Run(() => _Atender(context));
            }
        }

        private async Task _Atender(HttpListenerContext context)
        {
            try
            {
                await _app(new OwinContext(context));
            }
            catch (Exception)
            {
                try { context.Response.StatusCode = 500; } catch { }
            }
            finally
            {
                try { context.Response.Close(); } catch { }
                if (Interlocked.Decrement(ref _emAndamento) == 0 && _parando)
                    _Fechar();
            }
        }

        // A request still being served (one that stops its own host, say) gets its answer first.
        public void Dispose()
        {
            _parando = true;
            if (Volatile.Read(ref _emAndamento) == 0)
                _Fechar();
        }

        private void _Fechar()
        {
            lock (_listener)
            {
                if (_listener.IsListening)
                    _listener.Close();
            }
        }
    }
}
