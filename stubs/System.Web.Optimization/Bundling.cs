// Stand-in for System.Web.Optimization (ASP.NET bundling), which no registry here serves: only the members that
// GalraRo.Web's bundle transforms (GZipTransform, LessTransform) call.
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    /// <summary>A step that rewrites a bundle's response (e.g. compiles Less, compresses).</summary>
    public interface IBundleTransform
    {
        void Process(BundleContext context, BundleResponse response);
    }

    /// <summary>The request a bundle is built for.</summary>
    public class BundleContext
    {
        public BundleContext(HttpContextBase context)
        {
            HttpContext = context;
        }

        public HttpContextBase HttpContext { get; private set; }
    }

    /// <summary>The bundle's content and the files it came from, as the transforms leave them.</summary>
    public class BundleResponse
    {
        public BundleResponse(string content, IEnumerable<BundleFile> files)
        {
            Content = content;
            Files = files ?? Enumerable.Empty<BundleFile>();
        }

        public string Content { get; set; }

        public string ContentType { get; set; }

        public IEnumerable<BundleFile> Files { get; set; }
    }

    /// <summary>One file of a bundle.</summary>
    public class BundleFile
    {
        public BundleFile(string includedVirtualPath, VirtualFile file)
        {
            IncludedVirtualPath = includedVirtualPath;
            VirtualFile = file;
        }

        public string IncludedVirtualPath { get; private set; }

        public VirtualFile VirtualFile { get; private set; }
    }

    public static class BundleTable
    {
        /// <summary>True when bundles are optimised (release); then a transform may list the files it pulled in.</summary>
        public static bool EnableOptimizations { get; set; }
    }
}
