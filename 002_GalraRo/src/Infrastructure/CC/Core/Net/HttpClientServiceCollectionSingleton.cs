using System;
using System.Net.Http;

namespace GalraRo.Infrastructure.CC.Core.Net
{
    /// <summary>
    /// The one HttpClient the process shares, so connections are reused across calls.
    /// </summary>
    public static class HttpClientServiceCollectionSingleton
    {
        private static readonly Lazy<HttpClient> _client = new Lazy<HttpClient>(() => new HttpClient());

        public static HttpClient getClient() => _client.Value;
    }
}
