/*
 * Action result that fetches a URL on the server and streams the reply to the client in 4 KB
 * chunks. The content type is guessed from the URL's last segment, and the response is ended
 * afterwards. The remote response and its stream are both disposed once copying finishes.
 */
using System;
using System.IO;
using System.Web.Mvc;
using System.Net;
using System.Web;

namespace GalraRo.Web {
    public class ProxyImageResult : ActionResult {
        public ProxyImageResult(string url) {
            Url = url;
        }

        public string Url { get; set; }

        public override void ExecuteResult(ControllerContext context) {
            // WebRequest.Create picks a handler by URL scheme, and exceptions from GetResponse
            // propagate unchanged.
            WebRequest webRequest = WebRequest.Create(Url);
            using (WebResponse webResponse = webRequest.GetResponse())
            using (Stream stream = webResponse.GetResponseStream()) {
                if (stream == null) {
                    throw new Exception("Url returns no data");
                }
                HttpResponseBase response = context.HttpContext.Response;
                // A URL ending in "photo.jpg" gives image/jpeg, and a name with no known extension
                // gives application/octet-stream.
                response.ContentType = MimeMapping.GetMimeMapping(Path.GetFileName(Url));
                var buffer = new byte[4096];
                while (true) {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read == 0) {
                        break;
                    }
                    response.OutputStream.Write(buffer, 0, read);
                }
                response.End();
            }
        }
    }
}
