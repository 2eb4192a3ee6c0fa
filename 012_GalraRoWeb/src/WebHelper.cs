using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.ServiceModel.Channels;
using System.Web;

namespace GalraRo.Web
{
    /// <summary>
    /// Small HTTP helpers shared by the web bases, the file storage (005) and the Word pictures (007).
    /// </summary>
    public static class WebHelper
    {
        public static byte[] DownloadAllBytes(string url, IList<Cookie> cookies)
        {
            using (var client = new WebClient())
            {
                if (cookies != null)
                {
                    var container = new CookieContainer();
                    foreach (var cookie in cookies)
                        container.Add(new Uri(url), cookie);
                    client.Headers[HttpRequestHeader.Cookie] = container.GetCookieHeader(new Uri(url));
                }
                return client.DownloadData(url);
            }
        }

        /// <summary>The server's Last-Modified for url, or null when it gives none.</summary>
        public static DateTime? GetLastModifiedDateTimeFromUrl(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "HEAD";
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return response.Headers[HttpResponseHeader.LastModified] != null ? response.LastModified : (DateTime?)null;
            }
        }

        /// <summary>The caller's address of a Web API request, whether hosted in ASP.NET or self-hosted.</summary>
        public static string GetClientIpAddress(HttpRequestMessage request)
        {
            if (request.Properties.TryGetValue("MS_HttpContext", out var httpContext) && httpContext is HttpContextBase context)
                return context.Request.UserHostAddress;
            if (request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out var endpoint))
                return ((RemoteEndpointMessageProperty)endpoint).Address;
            return HttpContext.Current?.Request.UserHostAddress;
        }

        /// <summary>The raw posted value of a form field, or null when it was not posted.</summary>
        public static string GetPostData(HttpContextBase context, string name)
        {
            return context.Request.Form[name];
        }
    }
}
