using System;
using System.Web.Optimization;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;

namespace GalraRo.Web {
    public class GZipTransform : IBundleTransform {
        private readonly string _contentType;

        public GZipTransform(string contentType) {
            _contentType = contentType;
        }

        public void Process(BundleContext context, BundleResponse response) {
            var enc = new UTF8Encoding();
            byte[] data = enc.GetBytes(response.Content);

            var ms = new MemoryStream();
            var gzipStream = new GZipOutputStream(ms);
            gzipStream.Write(data, 0, data.Length);
            gzipStream.Finish();

            byte[] compressedData = ms.ToArray();
            context.HttpContext.Response.Filter = new GZipOutputStream(context.HttpContext.Response.Filter);

            context.HttpContext.Response.Headers["Content-Encoding"] = "gzip";
            response.ContentType = _contentType;
        }
    }
}
