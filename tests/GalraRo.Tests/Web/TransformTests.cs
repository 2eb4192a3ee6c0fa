/*
 * Exercises two bundle transforms by calling Process directly on a BundleResponse, with a
 * hand-built HttpContextBase in place of a running site. The gzip case watches the response's
 * filter stream and headers. The LESS case feeds a real file from a temporary folder through
 * DiskFile and checks the compiled, minified CSS. BundleHttpContext supplies only the members
 * these transforms touch: headers, cache policy, filter and MapPath.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.Optimization;
using GalraRo.Web;
using ICSharpCode.SharpZipLib.GZip;
using Xunit;

namespace GalraRo.Tests.Web
{
    /// <summary>The bundle transforms, as ASP.NET bundling runs them on a bundle's response.</summary>
    public class TransformTests
    {
        [Fact]
        public void GZipTransform_compresses_the_bundle_and_marks_it_gzip()
        {
            var http = new BundleHttpContext(Path.GetTempPath());
            var body = new MemoryStream();
            // Filter starts as a plain MemoryStream, so the test can later read the exact bytes
            // that the transform's stream wrote into it.
            http.Response.Filter = body;
            var response = new BundleResponse("body { color: red; }", null);

            new GZipTransform("text/css").Process(new BundleContext(http), response);

            // Content is written through whatever filter Process left in place, which the test
            // expects to be a compressing wrapper around body. UTF8Encoding(false) writes no
            // byte-order mark, so the decompressed text can equal the CSS exactly. Disposing the
            // filter finishes the compressed stream before body is read.
            using (var filter = http.Response.Filter)
                new StreamWriter(filter, new UTF8Encoding(false)) { AutoFlush = true }.Write(response.Content);
            // MemoryStream.ToArray still returns the bytes even if disposing the filter also
            // closed body.
            using (var gzip = new GZipInputStream(new MemoryStream(body.ToArray())))
                Assert.Equal("body { color: red; }", new StreamReader(gzip, Encoding.UTF8).ReadToEnd());
            Assert.Equal("gzip", http.Response.Headers["Content-Encoding"]);
            Assert.Equal("text/css", response.ContentType);
        }

        [Fact]
        public void LessTransform_compiles_variables_and_nesting_of_each_file()
        {
            string dir = Path.Combine(Path.GetTempPath(), "galraro-less-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "site.less"),
                    "@cor: #336699;\n@borda: 1px solid @cor;\n.menu { color: @cor; a { border: @borda; &:hover { color: black; } } }\n");
                var response = new BundleResponse("", new[] { new BundleFile("~/site.less", new DiskFile("/site.less", Path.Combine(dir, "site.less"))) });

                new LessTransform().Process(new BundleContext(new BundleHttpContext(dir)), response);

                Assert.Equal("text/css", response.ContentType);
                // Traced expectation: @cor becomes #336699 and @borda becomes 1px solid #336699.
                // The nested a and &:hover flatten to .menu a and .menu a:hover, all minified.
                // Trim drops any surrounding whitespace.
                Assert.Equal(".menu{color:#336699}.menu a{border:1px solid #336699}.menu a:hover{color:black}", response.Content.Trim());
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A VirtualFile whose Open reads a real disk path, so a BundleFile can be built without a
        /// virtual path provider.
        /// </summary>
        private sealed class DiskFile : VirtualFile
        {
            private readonly string _path;
            public DiskFile(string virtualPath, string path) : base(virtualPath) { _path = path; }
            public override Stream Open() => File.OpenRead(_path);
        }

        /// <summary>The request a bundle is built for: response headers, cache policy and MapPath under a folder.</summary>
        private sealed class BundleHttpContext : HttpContextBase
        {
            private readonly BundleResponseBase _response = new BundleResponseBase();
            private readonly BundleServer _server;
            public BundleHttpContext(string root) { _server = new BundleServer(root); }
            public override HttpResponseBase Response => _response;
            public override HttpServerUtilityBase Server => _server;
        }

        /// <summary>
        /// HttpResponseBase members throw NotImplementedException unless overridden, so only what
        /// the transforms use is backed here.
        /// </summary>
        private sealed class BundleResponseBase : HttpResponseBase
        {
            private readonly NameValueCollection _headers = new NameValueCollection();
            /// <summary>
            /// The cache policy wraps a real HttpCachePolicy taken from an HttpResponse that writes
            /// to TextWriter.Null, so cache calls have a working object behind them.
            /// </summary>
            private readonly HttpCachePolicyWrapper _cache = new HttpCachePolicyWrapper(new HttpResponse(TextWriter.Null).Cache);
            public override NameValueCollection Headers => _headers;
            public override HttpCachePolicyBase Cache => _cache;
            /// <summary>
            /// An auto-property, so a transform can swap in its own stream and the test can read it
            /// back.
            /// </summary>
            public override Stream Filter { get; set; }
        }

        private sealed class BundleServer : HttpServerUtilityBase
        {
            private readonly string _root;
            public BundleServer(string root) { _root = root; }
            /// <summary>
            /// Leading ~ and / characters are stripped before joining. For example, root /tmp/x and
            /// ~/site.less give /tmp/x/site.less.
            /// </summary>
            public override string MapPath(string path) => Path.Combine(_root, path.TrimStart('~', '/'));
        }
    }
}
