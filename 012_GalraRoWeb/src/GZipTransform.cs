/*
 * Bundle transform that gzips the HTTP response: it wraps the current response filter in a
 * GZipOutputStream, sets a gzip Content-Encoding header and applies the content type given to the
 * constructor.
 */
using System;
using System.Web.Optimization;
using ICSharpCode.SharpZipLib.GZip;

namespace GalraRo.Web {
    public class GZipTransform : IBundleTransform {
        private readonly string _contentType;

        public GZipTransform(string contentType) {
            _contentType = contentType;
        }

        public void Process(BundleContext context, BundleResponse response) {
            // The existing filter becomes the inner stream, so output is compressed before it
            // reaches any filter already installed.
            context.HttpContext.Response.Filter = new GZipOutputStream(context.HttpContext.Response.Filter);

            context.HttpContext.Response.Headers["Content-Encoding"] = "gzip";
            response.ContentType = _contentType;
        }
    }
}
