/*
 * Bundle transform that compiles each LESS file in a bundle to CSS and joins the results. One
 * dotless Parser serves all the files. Before each file its importer is pointed at that file's
 * physical path, so relative @import paths resolve from that file. After each file, the imports
 * the parser recorded become extra BundleFile entries and the record is cleared. When
 * optimizations are on, those imported files join the bundle's file list. ImportedFilePathResolver
 * holds the current path and maps ~, / and relative import paths to physical paths.
 */
using System.Web.Optimization;
using dotless.Core;
using dotless.Core.Importers;
using dotless.Core.Input;
using dotless.Core.Parser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using dotless.Core.Abstractions;
using dotless.Core.Loggers;
using LogLevel = dotless.Core.Loggers.LogLevel;

namespace GalraRo.Web {
    public class LessTransform : IBundleTransform {
        public void Process(BundleContext context, BundleResponse bundle) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            if (bundle == null) {
                throw new ArgumentNullException("bundle");
            }

            // The Last-Modified header is derived from the bundle's file dependencies.
            context.HttpContext.Response.Cache.SetLastModifiedFromFileDependencies();

            var lessParser = new Parser();
            ILessEngine engine = CreateLessEngine(lessParser);
            // The uncompiled content length is only the starting capacity, and the builder grows
            // as needed.
            var output = new StringBuilder(bundle.Content.Length);
            var allBundleFiles = new List<BundleFile>();

            foreach (BundleFile file in bundle.Files) {
                allBundleFiles.Add(file);

                string filePath = context.HttpContext.Server.MapPath(file.VirtualFile.VirtualPath);
                // Must run before TransformToCss so that imports inside this file resolve from its
                // own directory.
                SetCurrentFilePath(lessParser, filePath);

                using (Stream stream = file.VirtualFile.Open()) {
                    using (var reader = new StreamReader(stream)) {
                        string source = reader.ReadToEnd();
                        output.Append(engine.TransformToCss(source, filePath));
                        output.AppendLine();
                    }
                }

                // Called after the transform, while the importer holds this file's imports.
                // AddRange enumerates the whole iterator, which then clears the list, so imports
                // do not carry over to the next file.
                allBundleFiles.AddRange(GetFileDependencies(lessParser));
            }

            // The file list is replaced only when optimizations are enabled; otherwise the bundle
            // keeps its original files.
            if (BundleTable.EnableOptimizations)
                bundle.Files = allBundleFiles.Distinct();
            bundle.ContentType = "text/css";
            bundle.Content = output.ToString();
        }

        private ILessEngine CreateLessEngine(Parser lessParser) {
            // Engine messages go to the ASP.NET trace at Info level and above.
            var logger = new AspNetTraceLogger(LogLevel.Info, new Http());
            var engine = new LessEngine(lessParser, logger, true, true);
            return engine;
        }

        private IEnumerable<BundleFile> GetFileDependencies(Parser lessParser) {
            IPathResolver pathResolver = GetPathResolver(lessParser);
            foreach (string import in lessParser.Importer.Imports) {
                // Each recorded import becomes a BundleFile whose virtual file comes from the
                // hosting VirtualPathProvider, looked up by the import path as written.
                yield return new BundleFile(pathResolver.GetFullPath(import), HostingEnvironment.VirtualPathProvider.GetFile(import));
            }
            // Because this is an iterator, the clearing runs only after the caller has read every
            // item.
            lessParser.Importer.Imports.Clear();
        }

        private IPathResolver GetPathResolver(Parser lessParser) {
            // The casts rely on SetCurrentFilePath having already checked the importer and
            // installed a FileReader.
            return ((lessParser.Importer as Importer).FileReader as FileReader).PathResolver;
        }

        private void SetCurrentFilePath(Parser lessParser, string currentFilePath) {
            var importer = lessParser.Importer as Importer;
            if (importer == null) {
                throw new InvalidOperationException("Unexpected dotless importer type.");
            }
            var fileReader = importer.FileReader as FileReader;
            if (fileReader == null || !(fileReader.PathResolver is ImportedFilePathResolver)) {
                //only replace the FileReader when the PathResolver is not already of our type
                //because the parser is cached and reused, we can have a previously instantiated ImportedFilePathResolver
                fileReader = new FileReader(new ImportedFilePathResolver(currentFilePath));
                // The new reader gives the importer a resolver tied to this file. Later files take
                // the else branch and only move its path.
                importer.FileReader = fileReader;
            }
            else {
                ((ImportedFilePathResolver)fileReader.PathResolver).CurrentFilePath = currentFilePath;
            }
        }
    }

    public class ImportedFilePathResolver : IPathResolver {
        /// <summary>
        /// Cached by the CurrentFilePath setter so that GetFullPath can combine relative imports
        /// without recomputing it.
        /// </summary>
        private string currentFileDirectory;
        private string currentFilePath;

        public ImportedFilePathResolver(string currentFilePath) {
            if (string.IsNullOrEmpty(currentFilePath)) {
                throw new ArgumentNullException("currentFilePath");
            }
            CurrentFilePath = currentFilePath;
        }

        /// <summary>
        /// Gets or sets the physical file path to the currently processed LESS file.
        /// It should be a physical path for files on the disk (e.g. "C:\Path\File.less"),
        /// or it should be prefixed with "res://" for embedded resources which should not be accessible from the browser.
        /// </summary>
        public string CurrentFilePath {
            get { return currentFilePath; }
            set {
                currentFilePath = value;
                // For "C:\Site\css\main.less" the directory is "C:\Site\css".
                currentFileDirectory = Path.GetDirectoryName(value);
            }
        }

        /// <summary>
        /// Resolves in order. A "~/css/a.less" path becomes "/app/css/a.less" under virtual
        /// directory "/app" and is then mapped to disk. A path starting with "/" is mapped
        /// directly. "../img/b.less" with the current directory "C:\Site\css" becomes
        /// "C:\Site\img\b.less". An already rooted path such as "D:\x.less" is returned as is.
        /// </summary>
        public string GetFullPath(string filePath) {
            //handle app-relative path first
            if (filePath.StartsWith("~")) {
                filePath = VirtualPathUtility.ToAbsolute(filePath);
            }

            //root handling
            if (filePath.StartsWith("/")) {
                //app-relative absolute
                filePath = HostingEnvironment.MapPath(filePath);
            }
            else if (!Path.IsPathRooted(filePath)) {
                //app-relative path was handled above, so this must be an entirely relative path
                filePath = Path.GetFullPath(Path.Combine(currentFileDirectory, filePath));
            }
            return filePath;
        }
    }
}
