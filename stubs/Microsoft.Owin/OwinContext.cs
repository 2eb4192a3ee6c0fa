// Stand-in for Microsoft.Owin's IOwinContext, OwinRequest and OwinResponse, over an HttpListenerContext.
using System.Collections.Specialized;
using System.Net;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        OwinRequest Request { get; }
        OwinResponse Response { get; }
    }

    internal class OwinContext : IOwinContext
    {
        public OwinContext(HttpListenerContext context)
        {
            Request = new OwinRequest(context.Request);
            Response = new OwinResponse(context.Response);
        }

        public OwinRequest Request { get; }
        public OwinResponse Response { get; }
    }

    public class OwinRequest
    {
        internal OwinRequest(HttpListenerRequest request) { Listener = request; }

        internal HttpListenerRequest Listener { get; }
        public string Method => Listener.HttpMethod;
        public NameValueCollection Headers => Listener.Headers;
        public int? RemotePort => Listener.RemoteEndPoint?.Port;
    }

    public class OwinResponse
    {
        internal OwinResponse(HttpListenerResponse response) { Listener = response; }

        internal HttpListenerResponse Listener { get; }
        public NameValueCollection Headers => Listener.Headers;

        public int StatusCode
        {
            get => Listener.StatusCode;
            set => Listener.StatusCode = value;
        }

        public string ReasonPhrase
        {
            get => Listener.StatusDescription;
            set => Listener.StatusDescription = value;
        }
    }
}
