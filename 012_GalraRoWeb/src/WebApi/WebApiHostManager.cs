/*
 * Runs TStartup's Web API on its own ports and shuts them all down together. Current hands out one
 * lazily created manager. Each Host call takes a free loopback port, builds a WebApiHost on it and
 * records it under a lock. StopTodasAsPortas or Dispose empties that record and disposes every
 * host made so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GalraRo.Web.WebApi
{
    /// <summary>
    /// Sobe a Web API de TStartup em portas dedicadas (uma livre por chamada de Host) e as derruba juntas.
    /// </summary>
    public class WebApiHostManager<TStartup> : IDisposable
    {
        /// <summary>
        /// Static fields of a generic class exist once per TStartup, so each startup type has its
        /// own manager. Lazy builds it on the first read of Current, and its default mode does so
        /// only once across threads.
        /// </summary>
        private static readonly Lazy<WebApiHostManager<TStartup>> _current = new Lazy<WebApiHostManager<TStartup>>(() => new WebApiHostManager<TStartup>());

        private readonly List<WebApiHost<TStartup>> _hosts = new List<WebApiHost<TStartup>>();

        public static WebApiHostManager<TStartup> Current => _current.Value;

        public WebApiHost<TStartup> Host()
        {
            // The port is found before taking the lock, so only the list update is serialized
            // between concurrent callers.
            var host = new WebApiHost<TStartup>(_ObterPortaLivre());

            lock (_hosts)
                _hosts.Add(host);

            return host;
        }

        public void StopTodasAsPortas()
        {
            List<WebApiHost<TStartup>> hosts;

            lock (_hosts)
            {
                // The list is copied and cleared under the lock, then the copies are disposed
                // outside it, so no Dispose runs while the lock is held. A host added after the
                // copy is left for the next stop.
                hosts = _hosts.ToList();
                _hosts.Clear();
            }

            foreach (var host in hosts)
                host.Dispose();
        }

        public void Dispose()
        {
            StopTodasAsPortas();
        }

        private static int _ObterPortaLivre()
        {
            // Port 0 lets the OS pick a free port. The number is read from LocalEndpoint, and the
            // listener is stopped in finally, so the port is released again before the number is
            // returned for the host to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();

            try
            {
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
